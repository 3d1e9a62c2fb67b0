using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PdfPrintingNet;
using DaldeRex;
using CreateLibraryLicenseKey;

using PdfPrintingNet.PdfViewerNet;

namespace PdfViewerNet
{
	[DesignTimeVisible(false)]
	internal class TWPDFViewer : UserControl
	{
		#region Constructors

		public TWPDFViewer()
		{
			InitializeComponent();
			this.SizeChanged += TWPDFViewer_SizeChanged;
		}

		#endregion
		#region Fields and Properties

		private const int SCROLL_EVENT_STEP_VALUE = 120;

		private DocumentView _documentView;

		private string _currentDocumentPath;

		private byte[] _currentDocumentContent;

		private bool _isSelectionDisabled;

		private bool _isImageSelectionDisabled;

		private bool _isTextSelectionDisabled;

		private int currentPageNumberCache;
		
		private LicenseUtil.LicenseType _licenseType;

		private bool isCalledFromWPF;

		private CustomToolbar _toolbar;

		private List<float> standardZoomValues = new List<float>();

		private bool isCtrlKeyPressedDown;

		private bool enableTextSelection = true;

		private bool enableImageSelection = true;

		private bool isMouseDown;

		private bool isImageSelected;

		private Point doubleClickPoint = Point.Empty;

		private bool isTextSelectionCompleted;

		private Point previousMouseLocation;

		private CharacterWithRectangle previousMouseDownCharacter = CharacterWithRectangle.Empty;

		private CharacterWithRectangle currentMouseMoveCharacter = CharacterWithRectangle.Empty;

		private PageElement mouseDownImageObject;

		private bool enableMousemoveScroll;

		private object currentSender;

		private MouseEventArgs newMouseMoveEventArgs;

		private bool isMouseOverDocumentLink;

		private bool isMouseOverWebLink;

		private Color selectionColor = Color.FromArgb(80, 0, 125, 125);

		private Dictionary<PageElement, ToolTip> toolTips = new Dictionary<PageElement, ToolTip>();

		private Color panelBorderColor = Color.FromArgb(255, 203, 203, 203);

		private Pen borderPen = new Pen(Color.FromArgb(255, 203, 203, 203), 1f);

		private string searchSentenceCache = string.Empty;

		private CharacterWithRectangle findStartCharacterRect = CharacterWithRectangle.Empty;

		private bool _contextMenuDisable;

		private PdfWatermark pdfWatermark;

		private bool fastColorConversion;

		[Browsable(false)]
		public PictureBox PDFView
		{
			get { return PictureBoxDrag; }
			set { PictureBoxDrag = value; }
		}

		/// <summary>
		/// Gets or Sets whether a Ctrl Key on a keyboard is pressed
		/// </summary>
		[Browsable(false)]
		public bool IsCtrlKeyPressedDown
		{
			get { return isCtrlKeyPressedDown; }
			set { isCtrlKeyPressedDown = value; }
		}
		/// <summary>
		///   Gets or sets a value indicating whether all content of a document should be disabled for selection.
		/// </summary>
		[Browsable(false)]
		public bool SelectionDisabled
		{
			get => _isSelectionDisabled;
			
			set
			{
				// The value is stored even with no document open, and LoadDocument copies it into
				// the next view.
				_isSelectionDisabled = value;
				if (_documentView == null)
				{
					return;
				}

				if (_documentView.SelectionDisabled != value)
				{
					_documentView.SelectionDisabled = value;

					// The current text selection is removed only when selection becomes disabled.
					if (value)
					{
						_documentView.DeselectAllText();
						this.Refresh();
					}
				}
			}
		}
		/// <summary>
		///   Gets or sets a value indicating whether a image content within a document should be disabled for selection.
		/// </summary>
		[Browsable(false)]
		public bool ImageSelectionDisabled
		{
			// The getter also reports true when all selection is disabled. The setter compares
			// only the dedicated flag with the view.
			get => SelectionDisabled || _isImageSelectionDisabled;
			set
			{
				_isImageSelectionDisabled = value;
				if (_documentView == null)
				{
					return;
				}

				if (_documentView.ImageSelectionDisabled != value)
				{
					_documentView.ImageSelectionDisabled = value;

					if (value)
					{
						_documentView.DeselectAllText();
						this.Refresh();
					}
				}
			}
		}
		/// <summary>
		///   Gets or sets a value indicating whether a text content within a document should be disabled for selection.
		/// </summary>
		[Browsable(false)]
		public bool TextSelectionDisabled
		{
			get => SelectionDisabled || _isTextSelectionDisabled;
			set
			{
				_isTextSelectionDisabled = value;
				if (_documentView == null)
				{
					return;
				}

				if (_documentView.TextSelectionDisabled != value)
				{
					_documentView.TextSelectionDisabled = value;
					if (value)
					{
						_documentView.DeselectAllText();
						this.Refresh();
					}
				}
			}
		}
		/// <summary>
		///   Gets a value indicating whether all selection is disabled.
		/// </summary>
		[Browsable(false)]
		public bool IsSelectionDisabled
		{
			get
			{
				if (_isSelectionDisabled)
				{
					return true;
				}
				if (_documentView == null)
				{
					return true;
				}
				if (_documentView.SelectionDisabled)
				{
					return true;
				}
				if (_documentView._pdfDocument == null)
				{
					return true;
				}

				if (_documentView._pdfDocument.DocumentPermissions == null)
				{
					return true;
				}
				// Selection is possible only with an open document whose permissions allow both
				// ExtractContent and ExtractContentAccessibility. Without permissions it counts as
				// disabled.
				return !_documentView._pdfDocument.DocumentPermissions.ExtractContent || !_documentView._pdfDocument.DocumentPermissions.ExtractContentAccessibility;
			}
		}
		/// <summary>
		///   Gets a value indicating whether text selection is disabled.
		/// </summary>
		[Browsable(false)]
		public bool IsTextSelectionDisabled => IsSelectionDisabled || TextSelectionDisabled;

		/// <summary>
		///   Gets a value indicating whether image selection is disabled.
		/// </summary>
		[Browsable(false)]
		public bool IsImageSelectionDisabled => IsSelectionDisabled || ImageSelectionDisabled;

		/// <summary>
		///   Gets the current page Number.
		/// </summary>
		[Browsable(false)]
		public int CurrentPageNumber
		{
			get
			{
				if (_documentView != null)
				{
					return _documentView.CurrentPageNumber;
				}
				return 0;
			}
		}
		/// <summary>
		///   Gets the type of the Page View for displaying pdf documents.
		/// </summary>
		[Browsable(false)]
		public PageViewType ViewType
		{
			get
			{
				if (_documentView != null)
				{
					return _documentView.ViewType;
				}
				return PageViewType.Continuous;
			}
		}


		/// <summary>
		/// Sets the license information and returns the resulting license type.
		/// </summary>
		/// <param name="LoginKey">The user's license key</param>
		/// <param name="ProductNameVersion">Name and version of user's product</param>
		public LicenseUtil.LicenseType SetLicenseInfo(string LoginKey, string ProductNameVersion)
		{
			_licenseType = LicenseUtil.GetLicenseType(LoginKey, ProductNameVersion, true, PdfPrintingNet.Helper.GetReleaseDate(), LicenseUtil.LicenseType.ValidViewer);

			if (_documentView != null)
			{
				// The license type is also handed to every view created later by LoadDocument and
				// ChangeDocumentView.
				_documentView.LicenseType = _licenseType;
			}

			return _licenseType;
		}

		/// <summary>
		///   Gets the number of pages.
		/// </summary>
		[Browsable(false)]
		public int NumberOfPages
		{
			get
			{
				if (_documentView == null ||
					_documentView._pdfDocument == null)
				{
					return 0;
				}
				return _documentView._pdfDocument.Pages.Count;
			}
		}
		/// <summary>
		///   Gets the current zoom factor (95 percent is 0.95). This factor can be changed
		///   using the <c>Zoom()</c> method.
		/// </summary>
		[Browsable(false)]
		public float ZoomLevel
		{
			get
			{
				if (_documentView != null)
				{
					return _documentView.GetZoomLevel();
				}

				return 0;
			}
		}
		/// <summary>
		///   Gets or sets the file name of the displayed document.
		/// </summary>
		[Browsable(false)]
		public string FileName
		{
			get
			{
				if (_documentView == null)
				{
					return string.Empty;
				}

				return _documentView.FileName;
			}
			set
			{
				if (_documentView != null)
				{
					_documentView.FileName = value;
				}
			}
		}
		/// <summary>
		///   Gets the content being displayed.
		/// </summary>
		[Browsable(false)]
		public byte[] PdfContent
		{
			get
			{
				if (_documentView == null)
				{
					return null;
				}

				return _documentView.PdfContent;
			}
		}
		/// <summary>
		///   Gets the password that was used to open a document.
		///   Returns an empty string, if the document is not encrypted
		///   or if the document is encrypted with a blank user password
		/// </summary>
		[Browsable(false)]
		public string Password
		{
			get
			{
				if (_documentView == null)
				{
					return string.Empty;
				}

				return _documentView.Password;
			}
		}
		/// <summary>
		/// Gets or sets whether the pdf Viewer is called from WPF OR WINFORM application
		/// </summary>
		public bool IsCalledFromWPF
		{
			get { return isCalledFromWPF; }
			set
			{
				isCalledFromWPF = value;
				// When hosted from WPF, the display area is not docked and the scroll bars are not
				// anchored. They are then sized and placed by the SizeChanged handlers.
				PictureBoxDrag.Dock = (value == true ? DockStyle.None : DockStyle.Fill);
				vScrollBar.Anchor = (value == true ? AnchorStyles.None : (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right));
				hScrollBar.Anchor = (value == true ? AnchorStyles.None : (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			}
		}

		/// <summary>
		/// Gets or sets the Toolbar
		/// </summary>
		[Browsable(false)]
		public CustomToolbar Toolbar
		{
			get { return _toolbar; }
			set
			{
				_toolbar = value;
			}
		}

		/// <summary>
		/// re-set the size of panel inside the PDF Viewer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void TWPDFViewer_SizeChanged(object sender, EventArgs e)
		{
			if (IsCalledFromWPF)
			{//default size value for panelPDF when called from WPF
				PictureBoxDrag.Size = new Size(this.Width, this.Height);
			}
		}

		/// <summary>
		/// Gets a list of zoom values that are used by some implementations e.g. ZoomIn() or ZoomOut().
		/// </summary>
		[Browsable(false)]
		public List<float> StandardZoomValues
		{
			get => standardZoomValues;
		}

		/// <summary>
		///  Applies translations.
		/// </summary>
		public void ApplyTranslations()
		{
			copyToolStripMenuItem.Text = Helper.LanguageStrings["viewer.contextmenu.copy"];
			selectAllToolStripMenuItem.Text = Helper.LanguageStrings["viewer.contextmenu.selectall"];
			documentInfoToolStripMenuItem.Text = Helper.LanguageStrings["viewer.contextmenu.documentinfo"];
			if (_documentView != null)
			{
				_documentView.ApplyTranslations();
			}
		}

		/// <summary>
		///   Gets the maximum available zoom level.
		/// </summary>
		/// <returns></returns>
		public float GetMaxZoomLevel()
		{
			// The list is sorted ascending, so its last entry is the maximum. The result is in
			// percent, not a factor, and is 0 when no document is open.
			List<float> zoomValues = GetAvailableZoomValues();
			if (zoomValues.Count > 0)
			{
				return zoomValues[zoomValues.Count - 1];
			}
			return 0;
		}
		/// <summary>
		///   Gets the minimum available Zoomlevel
		/// </summary>
		public float GetMinZoomLevel()
		{
			List<float> zoomValues = GetAvailableZoomValues();
			if (zoomValues.Count > 0)
			{
				return zoomValues[0];
			}
			return 0;
		}
		/// <summary>
		///   Gets the available zoom values
		/// </summary>
		public List<float> GetAvailableZoomValues()
		{
			List<float> availableZoomValues = new List<float>();
			if (_documentView == null)
			{
				return availableZoomValues;
			}
			// Both values are converted from factors to percent and rounded to two decimals to
			// match StandardZoomValues. For example, a fit factor of 0.83468 becomes 83.47 and a
			// maximum of 4.0 becomes 400.
			float fitPageZoomLevel = (float)Math.Round(GetFitToPageZoomFactor() * 100, 2);
			float maxFitPageValue = (float)Math.Round(_documentView.GetMaxZoomLevel() * 100, 2);

			// Trim all zoom values larger than max zoom value
			foreach (float zoomValue in StandardZoomValues)
			{
				if (zoomValue <= maxFitPageValue)
				{
					availableZoomValues.Add(zoomValue);
				}
			}

			// Now add fit to page value
			availableZoomValues.Add(fitPageZoomLevel);

			// And sort the list
			availableZoomValues.Sort();

			return availableZoomValues;
		}
		/// <summary>
		///   Gets a value indicating whether maximum possible zoom is reached.
		/// </summary>
		[Browsable(false)]
		public bool IsMaxAvailableZoom
		{
			get
			{
				List<float> availableZoomValues = GetAvailableZoomValues();
				// With no document the list is empty, and both IsMaxAvailableZoom and
				// IsMinAvailableZoom report true.
				if (availableZoomValues.Count == 0)
				{
					return true;
				}
				// ZoomLevel is a factor (0.95 means 95 percent), so it is converted to rounded
				// percent before the exact comparison with the list.
				float roundedZoomLevel = ((float)Math.Round(ZoomLevel * 100, 2));
				return availableZoomValues[availableZoomValues.Count - 1] == roundedZoomLevel;
			}
		}
		/// <summary>
		/// Gets a value indicating whether minimum available zoom is reached.
		/// </summary>
		[Browsable(false)]
		public bool IsMinAvailableZoom
		{
			get
			{
				List<float> availableZoomValues = GetAvailableZoomValues();
				if (availableZoomValues.Count == 0)
				{
					return true;
				}
				float roundedZoomLevel = ((float)Math.Round(ZoomLevel * 100, 2));
				return availableZoomValues[0] == roundedZoomLevel;
			}
		}
		
		/// <summary>
		///   This event is raised when the control
		///   detects that a link is clicked.
		/// </summary>
		public event EventHandler<LinkClickedEventArgs> LinkClicked;

		

		/// <summary>
		///   Event that is raised to notify about selection changes.
		/// </summary>
		public event EventHandler<SelectionEventArgs> SelectionChanged;

		/// <summary>
		///   Raised, when a document has finished loading.
		/// </summary>
		public event EventHandler<DocumentLoadedEventArgs> DocumentLoaded;

		/// <summary>
		///   Raised, when a document has been closed.
		/// </summary>
		public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

		/// <summary>
		///   Raised, when the current page has been changed.
		/// </summary>
		public event EventHandler<CurrentPageEventArgs> CurrentPageChanged;

		/// <summary>
		///   Raised, when the mouse in the display area has moved.
		/// </summary>
		public event EventHandler<DisplayAreaMouseMoveEventArgs> DisplayAreaMouseMoveChanged;

		/// <summary>
		///   Raised, when the zoom factor has been changed.
		/// </summary>
		public event EventHandler<ZoomEventArgs> ZoomChanged;

		/// <summary>
		///   Raised, when the mouse in the display area has clicked.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseClicked;

		/// <summary>
		///   Raised, when the mouse button is released in the display area.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseUp;

		/// <summary>
		///   Raised, when the mouse button is pressed in the display area.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseDown;

		/// <summary>
		///   Raised when the mouse is double-clicked in the display area.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseDoubleClicked;

		/// <summary>
		///   Gets or sets the color used to mark text selections.
		/// </summary>
		/// <value>
		///   The color of the selection.
		/// </value>
		[Browsable(false)]
		public Color SelectionColor
		{
			get => selectionColor;
			set
			{
				selectionColor = value;
				// Any alpha passed in is replaced by 80, so the selection stays translucent. For
				// example, an opaque red (255, 255, 0, 0) is stored as (80, 255, 0, 0).
				selectionColor = Color.FromArgb(80, selectionColor.R, selectionColor.G, selectionColor.B);
				if (_documentView != null)
				{
					_documentView.SelectionColor = selectionColor;
				}
			}
		}

		/// <summary>
		/// handler for time event for declaring whether pdf document is scrolled by mouse drag location
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void PictureBoxTick_Tick(object sender, EventArgs e)
		{
			if (enableMousemoveScroll)
			{
				// The saved move is replayed on every tick while auto-scroll is active. This keeps
				// extending the selection and scrolling without any mouse movement.
				DisplayArea_MouseMove(currentSender, newMouseMoveEventArgs);
			}
		}

		/// <summary>
		///   Renders the current text, search or image selection.
		/// </summary>
		private void RefreshTextSelection(Graphics graphics)
		{
			if (IsSelectionDisabled)
			{
				return;
			}

			if (isImageSelected && IsImageSelectionDisabled)
			{
				return;
			}

			// Selection rendering follows a fixed priority: a double-clicked word, then a drag in
			// progress, then the search hit, then a freshly clicked image. Only when none of these
			// applies are the last text and image selections redrawn.
			bool isWordDoubleClicked = !doubleClickPoint.IsEmpty;
			// Once MouseUp marks the selection completed, later paints stop re-rendering the drag
			// and use RenderLastTextSelection instead.
			bool isTextBeingSelected = !isWordDoubleClicked && !previousMouseDownCharacter.IsEmpty && !isTextSelectionCompleted;

			if (isWordDoubleClicked || isTextBeingSelected)
			{
				// A user selection replaces any search highlight and resets the search position.
				ResetSearchOperation();

				if (isWordDoubleClicked)
				{
					_documentView.SelectWord(graphics, doubleClickPoint);
					// The double-click point is consumed here, because SelectWord needs the paint
					// Graphics. The word is therefore selected on one paint only.
					doubleClickPoint = Point.Empty;
				}

				if (isTextBeingSelected)
				{
					_documentView.RenderTextSelection(previousMouseDownCharacter, currentMouseMoveCharacter, graphics);
				}

				OnSelectionChanged(new SelectionEventArgs(_documentView.NumberOfSelectedElements, SelectionType.Text));
				return;
			}

			if (!findStartCharacterRect.IsEmpty)
			{
				// The search hit runs from its first character across the length of the cached
				// search sentence.
				CharacterWithRectangle lastCharacter = _documentView.GetFoundSearchedTermLastCharacter(findStartCharacterRect, searchSentenceCache.Length);
				_documentView.RenderTextSelection(findStartCharacterRect, lastCharacter, graphics);
				OnSelectionChanged(new SelectionEventArgs(_documentView.NumberOfSelectedElements, SelectionType.Text));
				return;
			}

			if (isImageSelected)
			{
				_documentView.RenderImageSelection(mouseDownImageObject, graphics);
				OnSelectionChanged(new SelectionEventArgs(_documentView.NumberOfSelectedElements, SelectionType.Image));
				// The image is rendered as a new selection once. Later paints redraw it through
				// RenderLastImageSelection.
				isImageSelected = false;
				return;
			}

			_documentView.RenderLastTextSelection(graphics);
			_documentView.RenderLastImageSelection(graphics);
		}

		/// <summary>
		/// Selects all text on a page.
		/// </summary>
		/// <param name="pageNumber">
		/// The page number.
		/// </param>
		public void SelectAllText(int pageNumber)
		{
			if (_documentView == null)
			{
				return;
			}
			_documentView.SelectAllText(pageNumber);
			RefreshDisplayArea();
		}

		/// <summary>
		///   Selects all text from all pages.
		/// </summary>
		public void SelectAllText()
		{
			if (_documentView == null)
			{
				return;
			}
			if (IsSelectionDisabled)
			{
				return;
			}
			_documentView.SelectAllText();
			RefreshDisplayArea();
		}
		/// <summary>
		///   Removes the text selection.
		/// </summary>
		public void DeselectAllText()
		{
			if (_documentView == null)
			{
				return;
			}

			_documentView.DeselectAllText();
			RefreshDisplayArea();
		}
		/// <summary>
		///   Gets selected image
		/// </summary>
		public Image GetSelectedImage()
		{
			if (_documentView == null)
			{
				return null;
			}

			return _documentView.GetSelectedImage();
		}
		/// <summary>
		///   Gets selected text.
		/// </summary>
		public string GetSelectedText()
		{
			if (_documentView == null)
			{
				return null;
			}

			return _documentView.GetSelectedText();
		}
		/// <summary>
		///   Copies the selected text or image to the clipboard.
		/// </summary>
		public void CopySelectedTextOrImageToClipboard()
		{
			if (_documentView == null)
			{
				return;
			}

			if (IsSelectionDisabled)
			{
				return;
			}

			_documentView.CopyToClipboard();
		}

		/// <summary>
		///   Raises the <see cref="SelectionChanged" /> event.
		/// </summary>
		/// <param name="e">The <see cref="SelectionEventArgs" /> instance containing the event data.</param>
		protected virtual void OnSelectionChanged(SelectionEventArgs e)
		{
			EventHandler<SelectionEventArgs> handler = SelectionChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		/// <summary>
		///   Raises the <see cref="DisplayAreaMouseClicked" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DisplayAreaMouseEventArgs" /> instance containing the event data.</param>
		protected virtual void OnDisplayAreaMouseClicked(DisplayAreaMouseEventArgs e)
		{
			EventHandler<DisplayAreaMouseEventArgs> handler = DisplayAreaMouseClicked;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		/// <summary>
		///   Raises the <see cref="DisplayAreaMouseDoubleClicked" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DisplayAreaMouseEventArgs" /> instance containing the event data.</param>
		protected virtual void OnDisplayAreaMouseDoubleClicked(DisplayAreaMouseEventArgs e)
		{
			EventHandler<DisplayAreaMouseEventArgs> handler = DisplayAreaMouseDoubleClicked;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		/// <summary>
		///   Raises the <see cref="DisplayAreaMouseDown" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DisplayAreaMouseEventArgs" /> instance containing the event data.</param>
		protected virtual void OnDisplayAreaMouseDown(DisplayAreaMouseEventArgs e)
		{
			EventHandler<DisplayAreaMouseEventArgs> handler = DisplayAreaMouseDown;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		/// <summary>
		///   Raises the <see cref="DisplayAreaMouseUp" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DisplayAreaMouseEventArgs" /> instance containing the event data.</param>
		protected virtual void OnDisplayAreaMouseUp(DisplayAreaMouseEventArgs e)
		{
			EventHandler<DisplayAreaMouseEventArgs> handler = DisplayAreaMouseUp;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		/// <summary>
		///   Handles the MouseClick event of the DisplayArea control.
		/// </summary>
		private void DisplayArea_MouseClick(object sender, MouseEventArgs e)
		{
			base.Parent.Focus();

			DisplayAreaMouseEventArgs eEventArgs = new DisplayAreaMouseEventArgs(e);

			OnDisplayAreaMouseClicked(eEventArgs);

			// Subscribers run first and can cancel further handling through Cancel.
			if (eEventArgs.Cancel || _documentView == null)
			{
				return;
			}

			// Leftover selection state is dropped when selection is not possible, so a click
			// cannot leave a stale highlight.
			if (!enableTextSelection || IsSelectionDisabled)
			{
				previousMouseDownCharacter = CharacterWithRectangle.Empty;
				currentMouseMoveCharacter = CharacterWithRectangle.Empty;
				_documentView.SelectedCharacters.Clear();
			}

			if (!enableImageSelection || IsSelectionDisabled || IsImageSelectionDisabled)
			{
				_documentView.SelectedImageElement = null;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (isMouseOverDocumentLink)
				{
					LaunchPageLink(e.Location, CurrentPageNumber);
				}

				if (isMouseOverWebLink)
				{
					LaunchWebLink(e.Location, CurrentPageNumber);
				}

				RefreshDisplayArea();
			}
		}
		/// <summary>
		///   Handles the MouseDown event of the DisplayArea control.
		/// </summary>
		private void DisplayArea_MouseDown(object sender, MouseEventArgs e)
		{
			DisplayAreaMouseEventArgs eEventArgs = new DisplayAreaMouseEventArgs(e);

			OnDisplayAreaMouseDown(eEventArgs);

			if (eEventArgs.Cancel)
			{
				return;
			}

			if (_documentView == null)
			{
				return;
			}

			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			// isMouseDown is set before the selection checks, so a drag still scrolls the page
			// when selection is disabled.
			isMouseDown = true;

			if (IsSelectionDisabled)
			{
				return;
			}

			if (enableTextSelection && IsTextSelectionDisabled)
			{
				return;
			}

			if (enableImageSelection && IsImageSelectionDisabled)
			{
				return;
			}

			// Text and image selection never both apply. enableImageSelection is false while the
			// mouse is over text.
			if (enableTextSelection || enableImageSelection)
			{
				isTextSelectionCompleted = false;
				_documentView.ClearOldSelection();
				if (enableTextSelection)
				{
					previousMouseDownCharacter = _documentView.GetInPageCharacterWithRectangle(e.Location);
					currentMouseMoveCharacter = _documentView.GetInPageCharacterWithRectangle(e.Location);
				}
				if (enableImageSelection)
				{
					mouseDownImageObject = _documentView.GetPageImageByPoint(e.Location);
					if (mouseDownImageObject != null)
					{
						// An image counts as selected only if it has a decoded Image. Returning
						// here skips resetting the text endpoints.
						isImageSelected = ((PdfImageObject)mouseDownImageObject).Image != null;
						return;
					}
				}
			}
			else
			{
				previousMouseDownCharacter = CharacterWithRectangle.Empty;
				currentMouseMoveCharacter = CharacterWithRectangle.Empty;
				mouseDownImageObject = null;
				isImageSelected = false;
			}
		}
		/// <summary>
		///   Scrolls the document by the distance the mouse was dragged.
		/// </summary>
		private void Scroll_Pdf(Point p)
		{
			// Vertical Scroll of PDF is done
			Point ptDelta = p - new Size(previousMouseLocation);// get the difference between the current and previous locations
			// Dragging moves the content with the mouse. A drag 30 pixels down lowers the vertical
			// position by 30. Only the lower bound is clamped here; the next paint runs
			// SetScrollbarValues, which pulls a position above the maximum back to it.
			int verticalScrollPosition = _documentView.VerticalScrollPosition - ptDelta.Y;
			int horizontalScrollPosition = _documentView.HorizontalScrollPosition - ptDelta.X;

			//make the scroll inbounds
			if (verticalScrollPosition < 0)
			{
				verticalScrollPosition = 0;
			}

			//make the scroll inbounds
			if (horizontalScrollPosition < 0)
			{
				horizontalScrollPosition = 0;
			}

			_documentView.VerticalScrollPosition = verticalScrollPosition;
			_documentView.HorizontalScrollPosition = horizontalScrollPosition;

			// Refresh PictureBox
			RefreshDisplayArea();
		}
	   /// <summary>
		///   Extends the text selection to the mouse position and scrolls when the mouse leaves the display area.
		/// </summary>
		private void SelectTextByMouseMove(object sender, MouseEventArgs e)
		{
			Point mouseLocation;
			int offsetY, offsetX;
			int pictureBoxBottom = PictureBoxDrag.Location.Y + PictureBoxDrag.Height;
			int pictureBoxRight = PictureBoxDrag.Location.X + PictureBoxDrag.Width;

			mouseLocation = e.Location;
			// offsetY and offsetX are how far the mouse is past the bottom and right edges of the
			// display area, floored at 0. For example, a mouse 25 pixels below the bottom gives
			// offsetY 25. The view then scrolls down 25 pixels, and the character is picked at e.Y
			// - 25, which is the bottom edge.
			offsetY = mouseLocation.Y - pictureBoxBottom;//Scroll If Mouse is Out of Bound for Y
			mouseLocation = e.Location;
			offsetX = mouseLocation.X - pictureBoxRight;
			if (offsetX < 0)
			{
				offsetX = 0;
			}

			if (offsetY < 0)
			{
				offsetY = 0;//Out of Bound Check X and Y offsets
			}

			//If mouse is over the screen bounds set maximum size of additional scroll by mouse
			Point location = base.PointToScreen(e.Location);
			int verticalScrollPosition = _documentView.VerticalScrollPosition;//Present Vertical ScrollBar Position
			int horizontalScrollPosition = _documentView.HorizontalScrollPosition;// Present Horizontal ScrollBar Position
			// Once the pointer reaches the bottom or right of the primary screen's working area,
			// it cannot move any further. A fixed step of 10 pixels is used instead, and the timer
			// keeps the scroll going.
			if (location.Y >= Screen.PrimaryScreen.WorkingArea.Bottom)
			{
				offsetY = 10;
				enableMousemoveScroll = true;
			}

			if (location.X >= Screen.PrimaryScreen.WorkingArea.Right)
			{
				offsetX = 10;
				enableMousemoveScroll = true;
			}

			// Y area that can be scrolled with the help of mouse only
			if (e.Y < PictureBoxDrag.Location.Y)
			{
				// Above or left of the display area the step is a fixed 10 pixels. Scrolling
				// stops, and the timer is not re-armed, once position 0 is reached.
				offsetY = -10;
				enableMousemoveScroll = true;
				verticalScrollPosition += offsetY;
				if (verticalScrollPosition < 0)
				{
					verticalScrollPosition = 0;
					enableMousemoveScroll = false;
				}

				_documentView.VerticalScrollPosition = verticalScrollPosition;
			}
			// X area that can be scrolled with the help of mouse only
			if (e.X < PictureBoxDrag.Location.X)
			{
				offsetX = -10;
				enableMousemoveScroll = true;
				horizontalScrollPosition += offsetX;
				if (horizontalScrollPosition < 0)
				{
					horizontalScrollPosition = 0;
					enableMousemoveScroll = false;
				}

				_documentView.HorizontalScrollPosition = horizontalScrollPosition;
			}

			// Below or right of the area, the view scrolls by the measured offset. Auto-scroll
			// stops once the maximum is reached.
			if (e.Y > pictureBoxBottom)
			{
				enableMousemoveScroll = true;
				verticalScrollPosition += offsetY;
				if (verticalScrollPosition > _documentView.MaxVerticalScroll)
				{
					verticalScrollPosition = _documentView.MaxVerticalScroll;
					enableMousemoveScroll = false;
				}

				_documentView.VerticalScrollPosition = verticalScrollPosition;
			}

			// X area that can be scrolled with the help of mouse only
			if (e.X > pictureBoxRight)
			{
				enableMousemoveScroll = true;
				horizontalScrollPosition += offsetX;
				if (horizontalScrollPosition > _documentView.MaxHorizontalScroll)
				{
					horizontalScrollPosition = _documentView.MaxHorizontalScroll;
					enableMousemoveScroll = false;
				}

				_documentView.HorizontalScrollPosition = horizontalScrollPosition;
			}

			// The character is looked up at the mouse position shifted back by the scroll offset,
			// so the selection end stays on visible content. A negative offset shifts the point
			// inward.
			currentMouseMoveCharacter = _documentView.GetInPageCharacterWithRectangle(new Point(e.X - offsetX, e.Y - offsetY));
			RefreshDisplayArea();

			// Save sender and e for MouseMove event
			if (enableMousemoveScroll)
			{
				// A copy of the event data is kept so that PictureBoxTick can replay this move
				// while the mouse rests outside the area and no new move events arrive.
				newMouseMoveEventArgs = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
				currentSender = sender;
			}
		}
		/// <summary>
		///   Handles the MouseMove event of the DisplayArea control.
		/// </summary>
		private void DisplayArea_MouseMove(object sender, MouseEventArgs e)
		{
			// The move event is raised before the null check, so subscribers get positions even
			// when no document is open.
			OnDisplayAreaMouseMoveChanged(new DisplayAreaMouseMoveEventArgs(e.Location));

			if (_documentView == null)
			{
				return;
			}

			// The flag is cleared on every move and only SelectTextByMouseMove sets it again. The
			// timer is therefore enabled only while the last move asked for auto-scroll.
			enableMousemoveScroll = false;

			if (isMouseDown)
			{
				if (!enableTextSelection || IsSelectionDisabled)
				{
					Scroll_Pdf(e.Location);
				}
				else
				{
					SelectTextByMouseMove(sender, e);
				}
			}
			else
			{
				// Text cursor when holding mouse over text
				// =========================================
				isMouseOverWebLink = _documentView.IsOverWebLink(e.Location);
				// The priority is web link, then document link, then text, then image. Only one of
				// the two link flags can be true, so a click never launches both kinds.
				isMouseOverDocumentLink = !isMouseOverWebLink && _documentView.IsOverLink(e.Location);
				enableTextSelection = !IsTextSelectionDisabled && !isMouseOverWebLink && !isMouseOverDocumentLink && _documentView.IsOverText(e.Location);
				// These flags are recomputed only while no button is held. A drag therefore keeps
				// the mode chosen by hovering before the press.
				enableImageSelection = !IsImageSelectionDisabled && !enableTextSelection && !isMouseOverDocumentLink && !isMouseOverWebLink && _documentView.IsOverImage(e.Location);

				Cursor cursor = Cursors.Arrow;
				if (isMouseOverDocumentLink || isMouseOverWebLink)
				{
					cursor = Cursors.Hand;
				}
				else if (enableTextSelection)
				{
					cursor = Cursors.IBeam;
				}

				// The cursor is assigned only when it changes, not on every move event.
				if (cursor != this.Cursor)
				{
					this.Cursor = cursor;
				}
			}

			// This is stored after Scroll_Pdf has used the old value, so every drag step is
			// measured from the previous move event rather than from the press point.
			previousMouseLocation = e.Location;

			// Enable and Disable the Drag Timer where scroll due to mouse move off the bounds
			PictureBoxTick.Enabled = enableMousemoveScroll;
		}

		private void DisplayArea_MouseEnter(object sender, EventArgs e)
		{
		}

		// Handle Mouse Leave event on DisplayArea Control
		private void DisplayArea_MouseLeave(object sender, EventArgs e)
		{
			if (_documentView == null)
			{
				return;
			}

			// Focus moves back to the parent when the pointer leaves the display area.
			if (PictureBoxDrag.Focused)
			{
				PictureBoxDrag.Parent.Focus();
			}

			this.Cursor = Cursors.Arrow;
		}

		// Handle Mouse Up event on DisplayArea Control
		private void DisplayArea_MouseUp(object sender, MouseEventArgs e)
		{
			DisplayAreaMouseEventArgs eEventArgs = new DisplayAreaMouseEventArgs(e);

			OnDisplayAreaMouseUp(eEventArgs);

			if (eEventArgs.Cancel)
			{
				return;
			}

			if (_documentView == null)
			{
				return;
			}

			// A selection counts as completed only when both ends were hit on characters.
			if (!previousMouseDownCharacter.IsEmpty && !currentMouseMoveCharacter.IsEmpty)
			{
				isTextSelectionCompleted = true;
			}

			isMouseDown = false;

			RefreshDisplayArea();
		}

		/// <summary>
		///   Handles the DoubleClick event of the DisplayArea control.
		/// </summary>
		private void DisplayArea_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			DisplayAreaMouseEventArgs eEventArgs = new DisplayAreaMouseEventArgs(e);

			OnDisplayAreaMouseDoubleClicked(eEventArgs);

			if (eEventArgs.Cancel)
			{
				return;
			}

			if (_documentView == null)
			{
				return;
			}

			doubleClickPoint = e.Location;

			// The drag endpoints are cleared so that the mouse-down of the double click does not
			// also render a drag selection. The word itself is selected during the next paint.
			previousMouseDownCharacter = CharacterWithRectangle.Empty;
			currentMouseMoveCharacter = CharacterWithRectangle.Empty;

			_documentView.ClearOldSelection();
			RefreshDisplayArea();
		}

		/// <summary>
		///   Executes the specified command.
		///   Wrapper of ShellExecute in windows explorer to launch pdf links and apps
		/// </summary>
		private void ExecuteShell(string link, string arguments, string verb,
									bool hideWindow, bool isFullPath)
		{
			// Every exception is swallowed, so a link that cannot be launched does nothing
			// visible.
			try
			{
				if (string.IsNullOrEmpty(link))
				{
					return;
				}

				if (!isFullPath && !File.Exists(link))
				{
					// A relative link that does not exist from the working directory is resolved
					// against the folder of the current document.
					link = Path.Combine(Path.GetDirectoryName(_currentDocumentPath), link);
				}

				ProcessStartInfo startInfo = new ProcessStartInfo();
				startInfo.Arguments = arguments;
				startInfo.Verb = verb;
				startInfo.FileName = link;
				startInfo.UseShellExecute = true;

				if (hideWindow)
				{
					startInfo.WindowStyle = ProcessWindowStyle.Hidden;
				}
				Process p = new Process();
				p.StartInfo = startInfo;
				p.Start();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		///   Executes the command.
		/// </summary>
		private void ExecuteCommand(string processName)
		{
			ExecuteShell(processName, string.Empty, "open", false, true);
		}

		/// <summary>
		///   Raises the <see cref="LinkClicked" /> event.
		/// </summary>
		/// <param name="e">The <see cref="LinkClickedEventArgs" /> instance containing the event data.</param>
		protected virtual void OnLinkClicked(LinkClickedEventArgs e)
		{
			if (LinkClicked != null)
			{
				LinkClicked(this, e);
			}
		}

		/// <summary>
		///   Executes the specified link.
		/// </summary>
		/// <param name="e">LinkClickedEventArgs to reference the Type and Processing components </param>
		public void ExecuteLink(LinkClickedEventArgs e)
		{
			if (e.LinkValue == null)
			{
				return;
			}

			string linkValue = e.LinkValue.ToString();

			// Jump to page
			if (e.LinkType == DestinationType.ScrollToPage)
			{
				int pageToShow = 0;
				// A ScrollToPage value must parse as an integer page number. Anything else is
				// ignored.
				if (!int.TryParse(linkValue, out pageToShow))
				{
					return;
				}

				GoToPage(pageToShow);
			}
			// Open URL
			else if (e.LinkType == DestinationType.ExecuteURL)
			{
				if (string.IsNullOrEmpty(linkValue))
				{
					return;
				}

				string url = linkValue;
				// A single trailing slash is removed before launching. For example, "a/b/" becomes
				// "a/b", while a lone "/" is kept.
				if (url.EndsWith("/") && (url.Length > 1))
				{
					url = url.Substring(0, url.Length - 1);
				}

				ExecuteCommand(url);
			}
			// Launch application, once the user has agreed to start what the document names
			else if (e.LinkType == DestinationType.LaunchApplication)
			{
				string shellExePath = e.LinkValue.ToString();
				// An application named by the document is started only after the user confirms the
				// Yes/No prompt showing its path.
				if (!string.IsNullOrEmpty(shellExePath) &&
					MessageBox.Show(this, shellExePath, "Launch", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					ExecuteShell(shellExePath, string.Empty, string.Empty, false, false);
				}
			}
		}

		/// <summary>
		///   Launches the hyperlink at the presented point.
		/// </summary>
		private void LaunchWebLink(Point point, int currentPageNumber)
		{
			if (_documentView == null)
			{
				return;
			}

			PageElement pdfObject = _documentView.GetPageWebLinkByPoint(point);

			if (pdfObject == null)
			{
				return;
			}

			PdfWebLink webLink = (PdfWebLink)pdfObject;

			LinkClickedEventArgs ea =
				new LinkClickedEventArgs(DestinationType.ExecuteURL, webLink.Url, false);

			// Nothing is opened here. The LinkClicked subscribers decide what to do, for example
			// by calling ExecuteLink.
			OnLinkClicked(ea);
		}

		/// <summary>
		///   Launch the hyperlink at the presented point.
		/// </summary>
		private void LaunchPageLink(Point point, int currentPageNumber)
		{
			if (_documentView == null)
			{
				return;
			}

			PageElement pdfObject = _documentView.GetPageLinkByPoint(point);

			if (pdfObject == null)
			{
				return;
			}

			PdfPageLink pageLink = (PdfPageLink)pdfObject;

			LinkClickedEventArgs ea =
				new LinkClickedEventArgs(pageLink.Destination.Type, pageLink.Destination.Value, false);

			// Set the LinkValue to PageNumber for the DestinationType to ScrollToPage
			if (pageLink.Destination.Type == DestinationType.ScrollToPage)
			{
				// For page jumps, the page number replaces the destination value so that
				// ExecuteLink can parse it as an int.
				ea.LinkValue = pageLink.Destination.PageNumber;
			}

			OnLinkClicked(ea);
		}

		/// <summary>
		///   Adds a page to the list of visited pages.
		/// </summary>
		private void SetVisitedPage(int pageNumber)
		{
			// Navigating after going back drops the forward history beyond the current index. For
			// example, [1, 5, 9] at index 1 becomes [1, 5], and going to page 12 then gives [1, 5,
			// 12] at index 2.
			if (_documentView.VisitedPages.Count > (_documentView.CurrentIndexOfVisitedPage + 1))
			{
				for (int i = _documentView.VisitedPages.Count - 1; i > _documentView.CurrentIndexOfVisitedPage; i--)
				{
					_documentView.VisitedPages.RemoveAt(i);
				}
			}

			//save the current page in visited page array if it is different from the last one
			if (_documentView.VisitedPages.Count > 0)
			{
				// A page equal to the last entry is not added again, so the history never holds
				// two identical neighbours at its end.
				if (_documentView.VisitedPages[_documentView.VisitedPages.Count - 1] != pageNumber)
				{
					_documentView.VisitedPages.Add(pageNumber);
					_documentView.CurrentIndexOfVisitedPage++;
				}
			}
		}
		/// <summary>
		///   Gets or sets the color of the border.
		/// </summary>
		/// <value>The color of the border.</value>
		public Color BorderColor
		{
			get { return panelBorderColor; }
			set
			{
				panelBorderColor = value;
				// The old pen is disposed before it is replaced. Dispose releases the current one.
				borderPen.Dispose();
				borderPen = new Pen(panelBorderColor, 1);
			}
		}

		/// <summary>
		///   Handles the Paint event of the DisplayArea control.
		/// </summary>
		private void DisplayArea_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);

			if (_documentView == null)
			{
				return;
			}

			SetScrollbarValues();

			bool allPagesDrawn = _documentView.DrawDocumentContentInDisplayArea(e.Graphics);
			// The current page is only known after drawing. The cache makes CurrentPageChanged
			// fire only when the page actually changes, not on every paint.
			if (_documentView.CurrentPageNumber != currentPageNumberCache)
			{
				currentPageNumberCache = _documentView.CurrentPageNumber;
				OnCurrentPageChanged(new CurrentPageEventArgs(CurrentPageNumber));
			}

			// Selections are drawn only after every visible page has been drawn, so the highlight
			// is not covered by page content.
			if (allPagesDrawn)
			{
				RefreshTextSelection(e.Graphics);
			}

			// The border is drawn again after the pages so that content drawn over the edges
			// cannot hide it. The first call draws it even when no document is open.
			e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
		}

		/// <summary>
		///   Gets the Vertical ScrollPosition.
		/// </summary>
		public int VerticalScrollPosition()
		{
			return _documentView.VerticalScrollPosition;
		}

		/// <summary>
		///   Gets the Horizontal ScrollPosition.
		/// </summary>
		public int HorizontalScrollPosition()
		{
			return _documentView.HorizontalScrollPosition;
		}

		/// <summary>
		///   Sets the Vertical ScrollPosition.
		/// </summary>
		public void SetVerticalScrollPosition(int verticalScrollPosition)
		{
			// The position is capped at MaxVerticalScroll minus LargeChange before it is written
			// to vScrollBar.Value. The page number is then recomputed from what the display area
			// now shows.
			if (verticalScrollPosition > (_documentView.MaxVerticalScroll - vScrollBar.LargeChange))
			{
				verticalScrollPosition = _documentView.MaxVerticalScroll - vScrollBar.LargeChange;
			}

			_documentView.VerticalScrollPosition = verticalScrollPosition;

			vScrollBar.Value = _documentView.VerticalScrollPosition;
			_documentView.SetPageNumberFromDisplayArea();
			RefreshDisplayArea();
		}

		/// <summary>
		///   Sets the Horizontal ScrollPosition.
		/// </summary>
		public void SetHorizontalScrollPosition(int horizontalScrollPosition)
		{
			// The horizontal position is capped the same way as the vertical one, and is also
			// raised to 0 so that hScrollBar.Value stays in range.
			if (horizontalScrollPosition > (_documentView.MaxHorizontalScroll - hScrollBar.LargeChange))
			{
				horizontalScrollPosition = _documentView.MaxHorizontalScroll - hScrollBar.LargeChange;
			}

			if (horizontalScrollPosition < 0)
			{
				horizontalScrollPosition = 0;
			}

			_documentView.HorizontalScrollPosition = horizontalScrollPosition;

			hScrollBar.Value = _documentView.HorizontalScrollPosition;

			RefreshDisplayArea();
		}

		/// <summary>
		///   Handles the Scroll event of the vScrollBar control.
		/// </summary>
		private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (_documentView == null)
			{
				return;
			}

			if (e.NewValue == e.OldValue)
			{
				return;
			}

			_documentView.VerticalScrollPosition = e.NewValue;
			RefreshDisplayArea();
			_documentView.SetPageNumberFromDisplayArea();
		}

		/// <summary>
		///   Handles the Scroll event of the hScrollBar control.
		/// </summary>
		private void HScrollbar_Scroll(object sender, ScrollEventArgs e)
		{
			if (e.NewValue == e.OldValue)
			{
				return;
			}

			_documentView.HorizontalScrollPosition = e.NewValue;
			RefreshDisplayArea();
		}

		/// <summary>
		///   Sets The ScrollBar values.
		/// </summary>
		private void SetScrollbarValues()
		{
			vScrollBar.Visible = _documentView.IsVerticalScrollRequired;
			hScrollBar.Visible = _documentView.IsHorizontalScrollRequired;
			
			// The position is pulled back to MaxVerticalScroll before Maximum is assigned, because
			// content can shrink (for example after zooming out). The copy into vScrollBar.Value
			// further down would otherwise fall outside the bar's range.
			if (_documentView.MaxVerticalScroll < _documentView.VerticalScrollPosition)
			{
				_documentView.VerticalScrollPosition = _documentView.MaxVerticalScroll;
			}

			vScrollBar.Maximum = _documentView.MaxVerticalScroll;
			// SmallChange is about one percent of Maximum divided by 1.1, and LargeChange is ten
			// times that. For example, a Maximum of 11000 gives 11000 / 1.1 = 10000, so
			// SmallChange is 100 and LargeChange is 1000. The casts truncate toward zero, so short
			// documents can compute 0, which the next check raises to 1.
			vScrollBar.SmallChange = (int) ((float) vScrollBar.Maximum/1.1f*0.01f);
			if (vScrollBar.SmallChange < 1)
			{
				vScrollBar.SmallChange = 1;
			}
			vScrollBar.LargeChange = (int) ((float) vScrollBar.Maximum/1.1f*0.1f);
			if (vScrollBar.LargeChange < 1)
			{
				vScrollBar.LargeChange = 1;
			}

			if (_documentView.MaxHorizontalScroll < _documentView.HorizontalScrollPosition)
			{
				_documentView.HorizontalScrollPosition = _documentView.MaxHorizontalScroll;
			}

			hScrollBar.Maximum = _documentView.MaxHorizontalScroll;
			hScrollBar.SmallChange = (int) ((float) hScrollBar.Maximum/1.1f*0.01f);
			if (hScrollBar.SmallChange < 1)
			{
				hScrollBar.SmallChange = 1;
			}
			hScrollBar.LargeChange = (int) ((float) hScrollBar.Maximum/1.1f*0.1f);
			if (hScrollBar.LargeChange < 1)
			{
				hScrollBar.LargeChange = 1;
			}

			// ScrollBar.Value only accepts values between Minimum and Maximum, so only
			// non-negative positions are copied into the bars.
			if (_documentView.VerticalScrollPosition >= 0)
			{
				vScrollBar.Value = _documentView.VerticalScrollPosition;
			}
			if (_documentView.HorizontalScrollPosition >= 0)
			{
				hScrollBar.Value = _documentView.HorizontalScrollPosition;
			}
			vScrollBar.Update();
		}

		/// <summary>
		///   Moves the ScrollBar.
		/// </summary>
		public void MoveScrollVerticalFor(int moveValue)
		{
			SetVerticalScrollPosition(vScrollBar.Value + moveValue);
			vScrollBar.Refresh();
		}

		/// <summary>
		///   Gets or sets the current position of the search operation
		/// </summary>
		/// <value>The current search pos.</value>
		[Browsable(false)]
		public int CurrentSearchPos
		{
			get
			{
				if (_documentView == null)
				{
					return -1;
				}

				return _documentView.CurrentSearchPos;
			}
			set
			{
				if (_documentView != null)
				{
					_documentView.CurrentSearchPos = value;
				}
			}
		}
		/// <summary>
		///   Gets or sets the page of the pdf document where the search operation is done
		/// </summary>
		/// <value>current page</value>
		[Browsable(false)]
		public int CurrentSearchPage
		{
			get
			{
				if (_documentView == null)
				{
					return -1;
				}

				return _documentView.CurrentSearchPage;
			}
			set
			{
				if (_documentView != null)
				{
					_documentView.CurrentSearchPage = value;
				}
			}
		}

		/// <summary>
		///  Finds the next occurence of a search string from the current position.
		///  Pass in your search string
		///  The position of the last match
		///  The page you are starting your search from
		///  match case toggle (case sensitivity)
		///  match whole word toggle
		///</summary>
		public int FindNext(string searchSentence, int searchPos, int pageNumber, bool matchCase,
						 bool matchWholeWord)
		{
			List<CharacterWithRectangle> charCollection = _documentView.GetListOfFindWords(pageNumber, searchSentence, matchCase, matchWholeWord);
			// The position is advanced before the bounds check, so a reset position of -1 yields
			// the first match, 0. Results only cover pageNumber. Past the last match -1 is
			// returned: with 3 matches, searchPos 2 becomes 3 and gives -1.
			searchPos++;
			if(charCollection.Count == 0)
			{
				return -1;
			}

			if(searchPos >= charCollection.Count)
			{
				return -1;
			}

			return searchPos;
		}

		/// <summary>
		/// Finds the previous occurrence of a search string from the current position.
		/// Pass in your search string
		///The position of the last match
		///The page you are starting your search from
		///match case toggle (case sensitivity)
		///match whole word toggle
		/// </summary>
		public int FindPrevious(string searchSentence, int searchPos, int pageNumber, bool matchCase,
						 bool matchWholeWord)
		{
			List<CharacterWithRectangle> charCollection = _documentView.GetListOfFindWords(pageNumber, searchSentence, matchCase, matchWholeWord);
			// The position steps back one. An index beyond the matches snaps to the last one: with
			// 3 matches, searchPos 7 becomes 6 and gives 2. Stepping back from 0 gives -1.
			searchPos--;
			if (searchPos >= charCollection.Count)
			{
				return charCollection.Count - 1; 
			}
			else if (searchPos < 0)
			{
				return -1;
			}

			return searchPos;
		}
		/// <summary>
		///   Renders the search word at the specified search position.
		///   Pass in your search string
		///   Your search pos
		///   Your current page
		///   Match case toggle
		///   Match whole word toggle
		///</summary>
		public void RenderSearchWord(string searchSentence, int searchPos, int pageNumber, bool matchCase,
							  bool matchWholeWord)
		{
			// The old selection is cleared before the early returns, so a search without hits
			// still removes the previous highlight.
			_documentView.ClearOldSelection();
			List<CharacterWithRectangle> charCollection = _documentView.GetListOfFindWords(pageNumber, searchSentence, matchCase, matchWholeWord);

			if (charCollection.Count == 0)
			{
				return;
			}

			if (searchPos >= charCollection.Count)
			{
				return;
			}

			// Only the first character and the sentence are kept. The highlighted range is rebuilt
			// from them on the next paint.
			findStartCharacterRect = charCollection[searchPos];
			searchSentenceCache = searchSentence;

			RefreshDisplayArea();
		}

		/// <summary>
		///   Clears the current selection and the search highlight.
		/// </summary>
		public void ClearOldSelection()
		{
			_documentView.ClearOldSelection();
			findStartCharacterRect = CharacterWithRectangle.Empty;
			RefreshDisplayArea();
		}

		/// <summary>
		///   Initializes a search operation.
		/// </summary>
		public void ResetSearchOperation()
		{
			findStartCharacterRect = CharacterWithRectangle.Empty;
			searchSentenceCache = string.Empty;

			if (_documentView == null)
			{
				return;
			}

			// A position of -1 makes the next FindNext start at match 0, on the page last seen by
			// the paint handler.
			_documentView.CurrentSearchPos = -1;

			_documentView.CurrentSearchPage = currentPageNumberCache;
		}
		
		/// <summary>
		///   Increases Zoom factor to the next available zoom value.
		/// </summary>
		public bool ZoomIn()
		{
			if (_documentView == null)
			{
				return false;
			}

			bool isZoomed = _documentView.ZoomInView(GetAvailableZoomValues());

			if (isZoomed)
			{
				OnZoomChanged(new ZoomEventArgs(_documentView.ZoomLevel));
				RefreshDisplayArea();
			}

			return isZoomed;
		}
		/// <summary>
		///   Decreases Zoom factor to the previous available zoom value.
		/// </summary>
		public bool ZoomOut()
		{
			if (_documentView == null)
			{
				return false;
			}

			bool isZoomed = _documentView.ZoomOutView(GetAvailableZoomValues());

			if (isZoomed)
			{
				OnZoomChanged(new ZoomEventArgs(_documentView.ZoomLevel));
				RefreshDisplayArea();
			}

			return isZoomed;
		}

		/// <summary>
		///   Sets the Zoom factor to presented value.
		/// </summary>
		public void Zoom(float factor)
		{
			if (_documentView == null)
			{
				return;
			}

			_documentView.Zoom(factor);
			OnZoomChanged(new ZoomEventArgs(_documentView.ZoomLevel));
			RefreshDisplayArea();
		}

		/// <summary>
		///   Rotates the current document.
		/// </summary>
		/// <param name="clockwise">
		///   if set to <c>true</c> clockwise rotation otherwise anticlockwise rotation.
		/// </param>
		public void Rotate(bool clockwise)
		{
			if (_documentView == null)
			{
				return;
			}

			// This assumes the current rotation is one of 0, 90, 180 or 270.
			int rotation = _documentView.Rotation;

			if (clockwise)
			{
				rotation += 90;
			}
			else
			{
				rotation -= 90;
			}

			// Rotation wraps in both directions: turning 0 anticlockwise gives 270, and turning
			// 270 clockwise gives 0.
			if (rotation == -90)
			{
				rotation = 270;
			}

			if (rotation == 360)
			{
				rotation = 0;
			}

			Rotate(rotation);
		}

		/// <summary>
		///   Rotates the specified degree.
		/// </summary>
		/// <param name="degree">The degree.</param>
		public void Rotate(int degree)
		{
			if (_documentView == null)
			{
				return;
			}

			_documentView.Rotate(degree);
			RefreshDisplayArea();
		}

		/// <summary>
		///   Gets the fit to page zoom factor.
		/// </summary>
		public float GetFitToPageZoomFactor()
		{
			if (_documentView == null)
			{
				// float.MinValue is returned when no document is open. GetAvailableZoomValues
				// returns before calling this in that case.
				return float.MinValue;
			}

			return _documentView.FitToPageZoomLevel;
		}

		/// <summary>
		///   Raises the <see cref="ZoomChanged" /> event.
		/// </summary>
		/// <param name="e">The <see cref="ZoomEventArgs" /> instance containing the event data.</param>
		protected virtual void OnZoomChanged(ZoomEventArgs e)
		{
			EventHandler<ZoomEventArgs> handler = ZoomChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Gets or sets whether to enable or disable context menu 
		/// of double click and left click menu
		/// </summary>
		public bool ContextMenuDisable
		{
			get { return _contextMenuDisable; }
			set { _contextMenuDisable = value; }
		}

		/// <summary>
		/// Disable the context menu
		/// </summary>
		public void DisableContextMenu(bool isPreventContextMenu)
		{
			if (isPreventContextMenu == true)
			{
				this.PictureBoxDrag.ContextMenuStrip = null;
			}
			else
			{
				this.PictureBoxDrag.ContextMenuStrip = contextMenuStrip1;
			}
			ContextMenuDisable = isPreventContextMenu;//update the private field
		}
		/// <summary>
		///   Clears this instance.
		/// </summary>
		public void ClearDocument()
		{
			Log.Instance.Write("ClearDocument (Start)", LogLevel.INFO);
			if (_documentView != null)
			{
				_documentView.Clear();
			}
			Log.Instance.Write("ClearDocument (End)", LogLevel.INFO);

			if (this.PDFView != null && !this.PDFView.IsDisposed)
			{
				Log.Instance.Write("TWPDFViewerContext Menu 1", LogLevel.INFO);
				this.PDFView.ContextMenuStrip = null;
			}
			else
			{
				Log.Instance.Write("TWPDFViewerContext Menu 2", LogLevel.INFO);
			}
			Log.Instance.Write("TWPDFViewerContext Menu End", LogLevel.INFO);
		}

		/// <summary>
		///   Reloads the current document.
		/// </summary>
		/// <param name="keepAnnotations">
		///   if set to <c>true</c> [keep annotations].
		/// </param>
		public void ReloadDocument(bool keepAnnotations)
		{
			if (_documentView != null)
			{
				ClearDocument();

				// Images are disposed before the references are cleared. They are not freed by the
				// garbage collector in time.
				if (this.PDFView.Image != null)
				{
					this.PDFView.Image.Dispose();
				}

				PDFView.Image = null;

				if (PDFView.InitialImage != null)
				{
					this.PDFView.InitialImage.Dispose();
				}

				PDFView.InitialImage = null;

				// The watermark is reapplied before reloading so that the reloaded pages show it.
				_documentView.Watermark = pdfWatermark;
				_documentView.Reload(keepAnnotations);

				SetScrollbarValues();

				// Sets the contexmenu
				this.PictureBoxDrag.ContextMenuStrip = ContextMenuDisable ? null : contextMenuStrip1;
			}
			else
			{
				this.PictureBoxDrag.ContextMenuStrip = null;
			}
		}

		/// <summary>
		///   Closes the current document.
		/// </summary>
		public void CloseDocument()
		{
			if (_documentView == null)
			{
				return;
			}

			ClearDocument();

			// DocumentClosed is raised while _documentView is still set, so subscribers can still
			// query the document.
			OnDocumentClosed(new DocumentClosedEventArgs(_currentDocumentPath));

			ResetSearchOperation();
			// SetScrollbarValues needs _documentView, so this has to run before the view is closed
			// and set to null.
			SetScrollbarValues();

			if (this.PDFView != null && !this.PDFView.IsDisposed)
			{
				if (this.PDFView.Image != null)
				{
					this.PDFView.Image.Dispose();
				}

				PDFView.Image = null;

				if (PDFView.InitialImage != null)
				{
					this.PDFView.InitialImage.Dispose();
				}

				PDFView.InitialImage = null;
			}

			this.Cursor = Cursors.Arrow;

			if (_documentView != null)
			{
				_documentView.Close();
			}

			_documentView = null;
		}

		/// <summary>
		///   Switches the current document to the specified page view.
		/// </summary>
		/// <param name="viewType">The page view type.</param>
		public void ChangeDocumentView(PageViewType viewType)
		{
			if (_documentView == null)
			{
				return;
			}

			ClearDocument();

			if (viewType == PageViewType.Continuous)
			{
				// The new view is built from the current one. The license type has to be reapplied
				// to it.
				_documentView = new ContinuousPageViewDocument(_documentView);
			}

			if (viewType == PageViewType.Single)
			{
				_documentView = new SinglePageViewDocument(_documentView);
			}

			if (_documentView != null)
			{
				_documentView.LicenseType = _licenseType;
			}

			// ClearDocument removed the context menu, so it is restored here unless it is
			// disabled.
			this.PictureBoxDrag.ContextMenuStrip = ContextMenuDisable ? null : contextMenuStrip1;
			this.PictureBoxDrag.Invalidate();
		}

		/// <summary>
		///   Loads a document from a file or from its content and displays it.
		/// </summary>
		/// <param name="fileName">The file name of the document.</param>
		/// <param name="content">The content of the document.</param>
		/// <param name="password">The password of the document.</param>
		/// <param name="viewType">The page view type.</param>
		/// <param name="errorMessage">Receives the error message, if loading fails.</param>
		/// <param name="zoomLevel">The initial zoom level.</param>
		/// <returns><c>true</c> if the document was loaded; otherwise <c>false</c>.</returns>
		public bool LoadDocument(string fileName, byte[] content, string password, PageViewType viewType, ref string errorMessage, float zoomLevel = -1f)
		{
			try
			{
				Log.Instance.Write("LoadDocument (Start)", LogLevel.INFO);
				_currentDocumentPath = fileName;
				_currentDocumentContent = content;
				errorMessage = string.Empty;
				// The path and content are replaced before loading. They stay replaced even if
				// loading fails.
				ClearDocument();
				Log.Instance.Write("LoadDocument: previous document cleared", LogLevel.INFO);

				if (viewType == PageViewType.Continuous)
				{
					Log.Instance.Write("LoadDocument: creating continuous view (Start)", LogLevel.INFO);
					_documentView = new ContinuousPageViewDocument(fileName, content, password, PictureBoxDrag, ref zoomLevel, isCalledFromWPF, ImageSelectionDisabled, TextSelectionDisabled, fastColorConversion);
					Log.Instance.Write("LoadDocument: creating continuous view (End)", LogLevel.INFO);
				}

				if (viewType == PageViewType.Single)
				{
					Log.Instance.Write("LoadDocument: creating single page view (Start)", LogLevel.INFO);
					_documentView = new SinglePageViewDocument(fileName, content, password, PictureBoxDrag, ref zoomLevel, isCalledFromWPF, ImageSelectionDisabled, TextSelectionDisabled, fastColorConversion);
					Log.Instance.Write("LoadDocument: creating single page view (End)", LogLevel.INFO);
				}

				Log.Instance.Write("LoadDocument: applying settings (Start)", LogLevel.INFO);
				if (_documentView != null)
				{
					// Settings chosen before a document existed are pushed into the new view.
					_documentView.SelectionDisabled = SelectionDisabled;
					_documentView.SelectionColor = SelectionColor;
					_documentView.LicenseType = _licenseType;
				}
				Log.Instance.Write("LoadDocument: applying settings (End)", LogLevel.INFO);

				_documentView.IsCalledFromWPF = isCalledFromWPF;
				_documentView.Watermark = pdfWatermark;
				OnDocumentLoaded(new DocumentLoadedEventArgs(fileName));
				Log.Instance.Write("LoadDocument: document loaded event raised", LogLevel.INFO);

				SetScrollbarValues();
				Log.Instance.Write("LoadDocument: scrollbars updated", LogLevel.INFO);

				if (this.PictureBoxDrag.IsDisposed)
				{
					Log.Instance.Write("LoadDocument: display area is disposed", LogLevel.INFO);
				}

				this.PictureBoxDrag.ContextMenuStrip = ContextMenuDisable ? null : contextMenuStrip1;
				this.PictureBoxDrag.Invalidate();
				Log.Instance.Write("LoadDocument (End)", LogLevel.INFO);
			}
			catch (Exception ex)
			{
				// Any failure is reported through errorMessage and false instead of an exception.
				errorMessage = ex.Message;
				return false;
			}

			return true;
		}

		/// <summary>
		///   Gets the page with the specified page number.
		/// </summary>
		/// <param name="pageNumber">The page number.</param>
		public PdfPage GetPage(int pageNumber)
		{
			return _documentView._pdfDocument.Pages[pageNumber - 1];
		}

		/// <summary>
		///   Gets or sets the watermark of the displayed document.
		/// </summary>
		public PdfWatermark Watermark
		{
			get { return pdfWatermark; }
			set
			{
				pdfWatermark = value;
				if (_documentView != null)
				{
					_documentView.Watermark = value;
					// Changing the watermark reloads the document without keeping annotations.
					_documentView.Reload(false);
				}
			}
		}

		/// <summary>
		///   Gets or sets a value indicating whether a fast color conversion is used.
		/// </summary>
		[Browsable(false)]
		public bool FastColorConversion
		{
			get { return fastColorConversion; }
			set { fastColorConversion = value; }
		}

		/// <summary>
		///   Gets the table of content of the document.
		/// </summary>
		[Browsable(false)]
		public PdfBookmarkCollection TableOfContent
		{
			get
			{
				if (_documentView == null)
				{
					return null;
				}

				return _documentView.TableOfContent;
			}
		}

		/// <summary>
		///   Gets the permissions of the document.
		/// </summary>
		[Browsable(false)]
		public DocumentPermissions DocumentPermissions
		{
			get
			{
				if (_documentView == null || _documentView._pdfDocument == null)
				{
					return null;
				}

				return _documentView._pdfDocument.DocumentPermissions;
			}
		}

		/// <summary>
		///   Gets the properties of the document.
		/// </summary>
		[Browsable(false)]
		public Dictionary<string, string> DocumentProperties
		{
			get
			{
				if (_documentView == null)
				{
					return new Dictionary<string, string>();
				}

				return _documentView.DocumentProperties;
			}
		}

		/// <summary>
		///   Gets the permission properties of the document.
		/// </summary>
		[Browsable(false)]
		public Dictionary<string, string> PermissionProperties
		{
			get { return _documentView.PermissionProperties; }
		}

		/// <summary>
		///   Gets the fonts used in the document.
		/// </summary>
		[Browsable(false)]
		public List<string> DocumentFonts
		{
			get { return _documentView.DocumentFonts; }
		}
		
		/// <summary>
		///   Raises the <see cref="DocumentLoaded" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DocumentLoadedEventArgs" /> instance containing the event data.</param>
		protected virtual void OnDocumentLoaded(DocumentLoadedEventArgs e)
		{
			EventHandler<DocumentLoadedEventArgs> handler = DocumentLoaded;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		///   Raises the <see cref="DocumentClosed" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DocumentClosedEventArgs" /> instance containing the event data.</param>
		protected virtual void OnDocumentClosed(DocumentClosedEventArgs e)
		{
			EventHandler<DocumentClosedEventArgs> handler = DocumentClosed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Execute MouseWheel function of the pdf Viewer
		/// </summary>
		/// <param name="e">Reference to MouseEventArgs</param>
		/// <param name="isControlKeyPressed">To identify if Control KEy Pressed</param>
		public void ExecuteMouseWheel(MouseEventArgs e,bool isControlKeyPressed)
		{
			if (_documentView == null)
			{
				return;
			}

			isCtrlKeyPressedDown = isControlKeyPressed;

			// Is Ctrl Key Pressed?
			if (isCtrlKeyPressedDown)
			{
				// Scroll is less than 120 ignore it
				if (Math.Abs(e.Delta) < SCROLL_EVENT_STEP_VALUE)
				{
					// Deltas smaller than one notch (120) are ignored, so one zoom step needs a
					// full notch.
					return;
				}

				// Zoom Out
				if (e.Delta <= 0)
				{
					ZoomOut();
					
				}
				else  // Zoom In
				{
					ZoomIn();
					
				}
			}
			else // Scroll up and down
			{
				// Calculate position
				int scrollPosition = _documentView.VerticalScrollPosition
							- e.Delta / 2;

				// Max
				if (scrollPosition > (_documentView.MaxVerticalScroll - vScrollBar.LargeChange + 1))
				{
					// The wheel delta is halved, so one notch of 120 moves the view by 60 pixels.
					// A positive delta scrolls up. The cap of MaxVerticalScroll - LargeChange + 1
					// is the highest Value a WinForms scroll bar can reach by user input. For
					// example, MaxVerticalScroll 11000 with LargeChange 1000 caps the position at
					// 10001.
					scrollPosition = _documentView.MaxVerticalScroll - vScrollBar.LargeChange + 1;
				}

				// Min
				if (scrollPosition < 0)
				{
					scrollPosition = 0;
				}

				int maxVerticalScroll = _documentView.MaxVerticalScroll;
				
				// Check
				if ((scrollPosition > -5) && (scrollPosition <= maxVerticalScroll))
				{
					
					_documentView.VerticalScrollPosition = scrollPosition;
				}

				_documentView.SetPageNumberFromDisplayArea();
				RefreshDisplayArea();
				
			}
		}
		/// <summary>
		///   Gets a value indicating whether this instance has loaded document.
		/// </summary>
		[Browsable(false)]
		public bool IsDocumentLoaded
		{
			get { return _documentView != null; }
		}

		/// <summary>
		///   Refreshes the display area.
		/// </summary>
		public void RefreshDisplayArea()
		{
			this.PDFView.Invalidate();
		}

		/// <summary>
		///   Gotoes the page Y.
		/// </summary>
		public void GotoPageY(int y)
		{
			// y is relative and in unzoomed units. It is scaled by the zoom factor and added to
			// the current position, so y 100 at zoom 1.5 scrolls 150 pixels further.
			_documentView.VerticalScrollPosition += (int) (y*ZoomLevel);
			RefreshDisplayArea();
		}

		/// <summary>
		///   Goes to the previous visited page.
		/// </summary>
		public void GoToPreviousVisitedPage()
		{
			int pageNumber = _documentView.GetPreviousVisitedPage();

			if (pageNumber != -1)
			{
				GoToPage(pageNumber, false);
			}
		}

		/// <summary>
		///   Goes to the Fwd visited page.
		/// </summary>
		public void GoToForwardVisitedPage()
		{
			int pageNumber = _documentView.GetForwardVisitedPage();

			if (pageNumber != -1)
			{
				GoToPage(pageNumber, false);
			}
		}

		/// <summary>
		///   Gets a value indicating whether current position at first visited page index.
		/// </summary>
		public bool IsFirstVisitedPage()
		{
			if (_documentView == null)
			{
				return true;
			}

			// Index 0 is the first entry, so "back" is only possible from index 1 on. With no
			// document both IsFirstVisitedPage and IsLastVisitedPage report true.
			return _documentView.CurrentIndexOfVisitedPage < 1;
		}

		/// <summary>
		///   Gets a value indicating whether current position at last visited page index.
		/// </summary>
		public bool IsLastVisitedPage()
		{
			if (_documentView == null)
			{
				return true;
			}

			return (_documentView.CurrentIndexOfVisitedPage ==
					(_documentView.VisitedPages.Count - 1));
		}

		/// <summary>
		///   Gets the current index of visited page.
		/// </summary>
		[Browsable(false)]
		public int CurrentVisitedPageIndex
		{
			get
			{
				if (_documentView == null)
				{
					return -1;
				}

				return _documentView.CurrentIndexOfVisitedPage;
			}
		}

		/// <summary>
		///   Gets a list of visited pages.
		/// </summary>
		[Browsable(false)]
		public List<int> VisitedPages
		{
			get
			{
				if (_documentView == null)
				{
					return new List<int>();
				}

				return _documentView.VisitedPages;
			}
		}

		/// <summary>
		///   Goes to the specified Page Number.
		/// </summary>
		/// <param name="pageNumber">The page number.</param>
		/// <param name="addToVisitedPages">
		///   if set to <c>true</c> [is added to visited pages].
		/// </param>
		public void GoToPage(int pageNumber, bool addToVisitedPages = true)
		{
			if (_documentView == null)
			{
				return;
			}

			if (_documentView._pdfDocument == null)
			{
				return;
			}

			// Only valid page numbers are accepted
			if (pageNumber < 1 || _documentView._pdfDocument.Pages.Count < pageNumber)
			{
				return;
			}
			
			// Second parameter is false for back and forward navigation.
			if (addToVisitedPages && _documentView.CurrentPageNumber != pageNumber)
			{
				SetVisitedPage(pageNumber);
			}

			// Page numbers are 1-based. Page n is Pages[n - 1], as in GetPage.
			_documentView.CurrentPageNumber = pageNumber;

			// This is a temp variable of the page to know the one that we are moving to
			PdfPage page = _documentView._pdfDocument.Pages[pageNumber - 1];

			// This is meant if we are in a single paged view
			// therefore we want to move to the position that can be seen
			if (ViewType == PageViewType.Single)
			{
				// Setting the scroll bar positions based on the
				// objects geometric values
				_documentView.SetScrollBarValues(page);

				// Reset if the scroll bar can still be visible
				hScrollBar.Visible =
				_documentView.IsHorizontalScrollRequired;

				vScrollBar.Visible =
				_documentView.IsVerticalScrollRequired;
			}

			// The view scrolls to 5 pixels above the page top, leaving a small gap above the page.
			_documentView.VerticalScrollPosition = (int)page.Rectangle.Y - 5;
			RefreshDisplayArea();
		}

		/// <summary>
		///   Raises the <see cref="CurrentPageChanged" /> event.
		/// </summary>
		/// <param name="e">The <see cref="CurrentPageEventArgs" /> instance containing the event data.</param>
		protected virtual void OnCurrentPageChanged(CurrentPageEventArgs e)
		{
			EventHandler<CurrentPageEventArgs> handler = CurrentPageChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		///   Raises the <see cref="DisplayAreaMouseMoveChanged" /> event.
		/// </summary>
		/// <param name="e">The <see cref="DisplayAreaMouseMoveEventArgs" /> instance containing the event data.</param>
		protected virtual void OnDisplayAreaMouseMoveChanged(DisplayAreaMouseMoveEventArgs e)
		{
			EventHandler<DisplayAreaMouseMoveEventArgs> handler = DisplayAreaMouseMoveChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		///   Copies the image under the mouse to the clipboard.
		/// </summary>
		private void CopyImageToClipboard_Click(object sender, EventArgs e)
		{
			Point mouseLoc = base.Parent.PointToClient(MousePosition);
			PageElement imageObject = _documentView.GetPageImageByPoint(mouseLoc);
			if (imageObject != null)
			{
				PdfImageObject tempImage = (PdfImageObject)imageObject;
				Image img = tempImage.Image;

				if (img != null)
				{
					Clipboard.SetImage(img);
				}
			}
		}

		// Control the enabling of items in the context menu.
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			if (_documentView == null)
			{
				return;
			}

			// Copy is offered only when something is selected.
			this.copyToolStripMenuItem.Enabled = _documentView.NumberOfSelectedElements > 0;
		}

		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_documentView.CopyToClipboard();
		}

		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// When a toolbar is attached, it performs Select All. Otherwise the viewer does it
			// itself.
			if (Toolbar != null)
			{
				Toolbar.SelectAllText();
			}
			else
			{
				SelectAllText();
			}
		}

		private void documentInfoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Toolbar != null)
			{
				Toolbar.ShowDocumentInfo();
			}
		}

		/// <summary>
		///   Places the scroll bars along the display area when called from WPF.
		/// </summary>
		private void PictureBoxDrag_SizeChanged(object sender, EventArgs e)
		{
			if (isCalledFromWPF)
			{
				// The vertical bar sits 1 pixel inside the right edge, and the horizontal bar ends
				// where the vertical one starts. For example, a 495×403 area with a 17-pixel bar
				// puts the vertical bar at x 477 with height 401, and the horizontal bar at y 385
				// with width 477.
				vScrollBar.Size = new Size(vScrollBar.Width, PictureBoxDrag.Height - 2);
				vScrollBar.Location = new Point(PictureBoxDrag.Width - vScrollBar.Width - 1, 1);
				hScrollBar.Size = new Size(vScrollBar.Location.X, hScrollBar.Height);
				hScrollBar.Location = new Point(1, PictureBoxDrag.Height - hScrollBar.Height - 1);
			}
		}

		private void TWPDFViewer_Load(object sender, EventArgs e)
		{
		}

		#endregion

		#region Dispose

		/// <summary>
		///   Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		///   <c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				borderPen.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		#region Fields

		/// <summary>
		///   Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private PictureBox PictureBoxDrag;
		private VScrollBar vScrollBar;
		private HScrollBar hScrollBar;
		private Timer PictureBoxTick;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem selectAllToolStripMenuItem;
		private ToolStripMenuItem documentInfoToolStripMenuItem;

		#endregion

		#region InitializeComponent

		/// <summary>
		///   Required method for Designer support - do not modify
		///   the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PictureBoxDrag = new System.Windows.Forms.PictureBox();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.hScrollBar = new System.Windows.Forms.HScrollBar();
			this.PictureBoxTick = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.documentInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.PictureBoxDrag)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// PictureBoxDrag
			// 
			this.PictureBoxDrag.BackColor = System.Drawing.SystemColors.ControlLight;
			this.PictureBoxDrag.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PictureBoxDrag.Location = new System.Drawing.Point(0, 0);
			this.PictureBoxDrag.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.PictureBoxDrag.Name = "PictureBoxDrag";
			this.PictureBoxDrag.Size = new System.Drawing.Size(495, 403);
			this.PictureBoxDrag.TabIndex = 0;
			this.PictureBoxDrag.TabStop = false;
			this.PictureBoxDrag.SizeChanged += new System.EventHandler(this.PictureBoxDrag_SizeChanged);
			this.PictureBoxDrag.Paint += new System.Windows.Forms.PaintEventHandler(this.DisplayArea_Paint);
			this.PictureBoxDrag.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DisplayArea_MouseClick);
			this.PictureBoxDrag.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.DisplayArea_MouseDoubleClick);
			this.PictureBoxDrag.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DisplayArea_MouseDown);
			this.PictureBoxDrag.MouseEnter += new System.EventHandler(this.DisplayArea_MouseEnter);
			this.PictureBoxDrag.MouseLeave += new System.EventHandler(this.DisplayArea_MouseLeave);
			this.PictureBoxDrag.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DisplayArea_MouseMove);
			this.PictureBoxDrag.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DisplayArea_MouseUp);
			// 
			// vScrollBar
			// 
			this.vScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.vScrollBar.Location = new System.Drawing.Point(478, 1);
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size(17, 402);
			this.vScrollBar.TabIndex = 1;
			this.vScrollBar.TabStop = true;
			this.vScrollBar.Visible = false;
			this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
			// 
			// hScrollBar
			// 
			this.hScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.hScrollBar.Location = new System.Drawing.Point(1, 386);
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.Size = new System.Drawing.Size(477, 17);
			this.hScrollBar.TabIndex = 2;
			this.hScrollBar.TabStop = true;
			this.hScrollBar.Visible = false;
			this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HScrollbar_Scroll);
			// 
			// PictureBoxTick
			// 
			this.PictureBoxTick.Tick += new System.EventHandler(this.PictureBoxTick_Tick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.documentInfoToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(148, 70);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
			this.copyToolStripMenuItem.Text = "Copy";
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
			// 
			// selectAllToolStripMenuItem
			// 
			this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
			this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
			this.selectAllToolStripMenuItem.Text = "Select All";
			this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
			// 
			// documentInfoToolStripMenuItem
			// 
			this.documentInfoToolStripMenuItem.Name = "documentInfoToolStripMenuItem";
			this.documentInfoToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
			this.documentInfoToolStripMenuItem.Text = "Document Info";
			this.documentInfoToolStripMenuItem.Click += new System.EventHandler(this.documentInfoToolStripMenuItem_Click);
			// 
			// TWPDFViewer
			// 
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.hScrollBar);
			this.Controls.Add(this.vScrollBar);
			this.Controls.Add(this.PictureBoxDrag);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "TWPDFViewer";
			this.Size = new System.Drawing.Size(495, 403);
			this.Load += new System.EventHandler(this.TWPDFViewer_Load);
			((System.ComponentModel.ISupportInitialize)(this.PictureBoxDrag)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion

		#endregion
		#endregion
	}
}
