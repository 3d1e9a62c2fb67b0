using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CreateLibraryLicenseKey;
using global::PdfViewerNet;
using LinkClickedEventArgs = global::PdfViewerNet.LinkClickedEventArgs;

namespace PdfPrintingNet.PdfViewerNet
{
	/// <summary>
	///   The PDF viewer control for WinForms hosts: a toolbar over the display area. Every member
	///   passes through to the viewer inside (TWPDFViewer).
	/// </summary>
	public class PdfViewer : UserControl
	{
		private readonly TWPDFViewer viewer;

		private readonly CustomToolbar toolbar;

		private PageViewType viewType = PageViewType.Continuous;

		private string lastSearchText;

		public PdfViewer()
		{
			viewer = new TWPDFViewer();
			viewer.Dock = DockStyle.Fill;
			// Mono does not move anchored controls while they are hidden, so the scroll bars
			// (hidden until a document needs them) stay where they were designed. The viewer's WPF
			// layout places them by hand on every resize instead.
			viewer.IsCalledFromWPF = true;
			// The viewer starts without zoom steps; these are the values ZoomIn/ZoomOut and the
			// toolbar's zoom list offer (the fit-to-page value is added to them).
			viewer.StandardZoomValues.AddRange(new float[] { 10, 25, 50, 75, 100, 125, 150, 200, 300, 400 });
			toolbar = new CustomToolbar(this);
			toolbar.Dock = DockStyle.Top;
			viewer.Toolbar = toolbar;
			Controls.Add(viewer);
			Controls.Add(toolbar);
			Size = new System.Drawing.Size(800, 600);
		}

		#region Document

		/// <summary>
		///   Loads and shows a PDF file.
		/// </summary>
		/// <param name="fileName">The file to show.</param>
		/// <param name="password">The password of an encrypted file, otherwise null.</param>
		/// <param name="errorMessage">Receives why loading failed.</param>
		/// <returns><c>true</c> if the document was loaded.</returns>
		public bool LoadDocument(string fileName, string password, out string errorMessage)
		{
			return LoadFileOrContent(fileName, null, password, out errorMessage);
		}

		/// <summary>
		///   Loads and shows a PDF held in memory.
		/// </summary>
		public bool LoadDocument(byte[] content, string password, out string errorMessage)
		{
			return LoadFileOrContent(null, content, password, out errorMessage);
		}

		private bool LoadFileOrContent(string fileName, byte[] content, string password, out string errorMessage)
		{
			errorMessage = string.Empty;
			// TWPDFViewer.LoadDocument does not free a document that is still open.
			viewer.CloseDocument();
			bool loaded = viewer.LoadDocument(fileName, content, password, viewType, ref errorMessage);
			lastSearchText = null;
			toolbar.DocumentChanged();
			return loaded;
		}

		/// <summary>
		///   Closes the shown document.
		/// </summary>
		public void CloseDocument()
		{
			viewer.CloseDocument();
			toolbar.DocumentChanged();
		}

		/// <summary>
		///   Gets whether a document is shown.
		/// </summary>
		[Browsable(false)]
		public bool IsDocumentLoaded => viewer.IsDocumentLoaded;

		/// <summary>
		///   Gets the file name of the shown document (null when it was loaded from bytes).
		/// </summary>
		[Browsable(false)]
		public string FileName => viewer.FileName;

		/// <summary>
		///   Gets the content of the shown document when it was loaded from bytes.
		/// </summary>
		[Browsable(false)]
		public byte[] PdfContent => viewer.PdfContent;

		/// <summary>
		///   Gets the password the document was opened with.
		/// </summary>
		[Browsable(false)]
		public string Password => viewer.Password;

		/// <summary>
		///   Gets the document information (title, author, ...) by name.
		/// </summary>
		[Browsable(false)]
		public Dictionary<string, string> DocumentProperties => viewer.DocumentProperties;

		/// <summary>
		///   Gets what the document allows, by name.
		/// </summary>
		[Browsable(false)]
		public Dictionary<string, string> PermissionProperties => viewer.PermissionProperties;

		/// <summary>
		///   Gets the names of the fonts the document uses.
		/// </summary>
		[Browsable(false)]
		public List<string> DocumentFonts => viewer.DocumentFonts;

		/// <summary>
		///   Gets the permissions of the document.
		/// </summary>
		[Browsable(false)]
		public DocumentPermissions DocumentPermissions => viewer.DocumentPermissions;

		/// <summary>
		///   Gets the bookmarks of the document.
		/// </summary>
		[Browsable(false)]
		public PdfBookmarkCollection TableOfContent => viewer.TableOfContent;

		/// <summary>
		///   Gets or sets the watermark drawn on the shown pages.
		/// </summary>
		[Browsable(false)]
		public PdfWatermark Watermark
		{
			get { return viewer.Watermark; }
			set { viewer.Watermark = value; }
		}

		/// <summary>
		///   Checks a licence key; without a valid viewer licence the pages carry the trial text.
		/// </summary>
		/// <param name="company">The company the key was made for.</param>
		/// <param name="licenseKey">The licence key.</param>
		/// <returns><c>true</c> if the viewer is licensed.</returns>
		public bool SetLicenseInfo(string company, string licenseKey)
		{
			LicenseUtil.LicenseType licenseType = viewer.SetLicenseInfo(company, licenseKey);
			return licenseType == LicenseUtil.LicenseType.ValidFull || licenseType == LicenseUtil.LicenseType.ValidViewer;
		}

		#endregion

		#region Pages and view

		/// <summary>
		///   Gets the number of pages of the shown document.
		/// </summary>
		[Browsable(false)]
		public int NumberOfPages => viewer.NumberOfPages;

		/// <summary>
		///   Gets the 1-based number of the page shown.
		/// </summary>
		[Browsable(false)]
		public int CurrentPageNumber => viewer.CurrentPageNumber;

		/// <summary>
		///   Shows the page with the given 1-based number.
		/// </summary>
		public void GoToPage(int pageNumber)
		{
			viewer.GoToPage(pageNumber);
		}

		/// <summary>
		///   Shows the next page.
		/// </summary>
		public void GoToNextPage()
		{
			viewer.GoToPage(viewer.CurrentPageNumber + 1);
		}

		/// <summary>
		///   Shows the previous page.
		/// </summary>
		public void GoToPreviousPage()
		{
			viewer.GoToPage(viewer.CurrentPageNumber - 1);
		}

		/// <summary>
		///   Goes back to the page shown before the last jump.
		/// </summary>
		public void GoToPreviousVisitedPage()
		{
			if (viewer.IsDocumentLoaded)
			{
				viewer.GoToPreviousVisitedPage();
			}
		}

		/// <summary>
		///   Goes forward again after GoToPreviousVisitedPage.
		/// </summary>
		public void GoToForwardVisitedPage()
		{
			if (viewer.IsDocumentLoaded)
			{
				viewer.GoToForwardVisitedPage();
			}
		}

		/// <summary>
		///   Gets or sets how pages are laid out: one at a time or all in a scrolling strip.
		/// </summary>
		public PageViewType ViewType
		{
			get { return viewer.IsDocumentLoaded ? viewer.ViewType : viewType; }
			set
			{
				viewType = value;
				if (viewer.IsDocumentLoaded && viewer.ViewType != value)
				{
					viewer.ChangeDocumentView(value);
				}
			}
		}

		/// <summary>
		///   Gets the zoom factor (1.0 is 100 percent).
		/// </summary>
		[Browsable(false)]
		public float ZoomLevel => viewer.ZoomLevel;

		/// <summary>
		///   Gets the zoom factor at which the biggest page fits the display area.
		/// </summary>
		[Browsable(false)]
		public float FitToPageZoomLevel => viewer.GetFitToPageZoomFactor();

		/// <summary>
		///   Gets the zoom values in percent that ZoomIn and ZoomOut step through.
		/// </summary>
		[Browsable(false)]
		public List<float> StandardZoomValues => viewer.StandardZoomValues;

		/// <summary>
		///   Zooms to the next larger zoom value; returns false at the largest.
		/// </summary>
		public bool ZoomIn()
		{
			return viewer.ZoomIn();
		}

		/// <summary>
		///   Zooms to the next smaller zoom value; returns false at the smallest.
		/// </summary>
		public bool ZoomOut()
		{
			return viewer.ZoomOut();
		}

		/// <summary>
		///   Sets the zoom factor (1.0 is 100 percent).
		/// </summary>
		public void Zoom(float zoomLevel)
		{
			viewer.Zoom(zoomLevel);
		}

		/// <summary>
		///   Zooms so that the biggest page fits the display area.
		/// </summary>
		public void ZoomToFit()
		{
			viewer.Zoom(viewer.GetFitToPageZoomFactor());
		}

		/// <summary>
		///   Turns the pages by 90 degrees, clockwise or anticlockwise.
		/// </summary>
		public void Rotate(bool clockwise)
		{
			viewer.Rotate(clockwise);
		}

		/// <summary>
		///   Lets the mouse wheel scroll the pages, or zoom with the Ctrl key held.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			viewer.ExecuteMouseWheel(e, ModifierKeys == Keys.Control);
		}

		#endregion

		#region Search, selection

		/// <summary>
		///   Finds the next place of a text from the last one found, going on to the following
		///   pages, shows its page and marks it.
		/// </summary>
		/// <returns>The 1-based page number of the place found, or -1 if the text is not in the document.</returns>
		public int SearchNext(string text, bool matchCase, bool wholeWordOnly)
		{
			return Search(text, matchCase, wholeWordOnly, true);
		}

		/// <summary>
		///   Finds the previous place of a text from the last one found, going back through the
		///   pages, shows its page and marks it.
		/// </summary>
		/// <returns>The 1-based page number of the place found, or -1 if the text is not in the document.</returns>
		public int SearchPrevious(string text, bool matchCase, bool wholeWordOnly)
		{
			return Search(text, matchCase, wholeWordOnly, false);
		}

		private int Search(string text, bool matchCase, bool wholeWordOnly, bool forward)
		{
			int pageCount = viewer.NumberOfPages;
			if (pageCount == 0 || string.IsNullOrEmpty(text))
			{
				return -1;
			}

			int page = viewer.CurrentSearchPage;
			int position = viewer.CurrentSearchPos;
			if (text != lastSearchText || page < 1 || page > pageCount)
			{
				page = viewer.CurrentPageNumber;
				position = forward ? -1 : int.MaxValue;
			}
			lastSearchText = text;

			for (int i = 0; i <= pageCount; i++)
			{
				position = forward
					? viewer.FindNext(text, position, page, matchCase, wholeWordOnly)
					: viewer.FindPrevious(text, position, page, matchCase, wholeWordOnly);
				if (position != -1)
				{
					viewer.GoToPage(page);
					viewer.RenderSearchWord(text, position, page, matchCase, wholeWordOnly);
					viewer.CurrentSearchPage = page;
					viewer.CurrentSearchPos = position;
					return page;
				}
				page = forward ? page % pageCount + 1 : (page + pageCount - 2) % pageCount + 1;
				position = forward ? -1 : int.MaxValue;
			}
			return -1;
		}

		/// <summary>
		///   Selects the text of all pages.
		/// </summary>
		public void SelectAllText()
		{
			viewer.SelectAllText();
		}

		/// <summary>
		///   Removes the selection.
		/// </summary>
		public void DeselectAllText()
		{
			viewer.DeselectAllText();
		}

		/// <summary>
		///   Gets the selected text.
		/// </summary>
		public string GetSelectedText()
		{
			return viewer.GetSelectedText();
		}

		/// <summary>
		///   Copies the selected text or image to the clipboard.
		/// </summary>
		public void CopySelectionToClipboard()
		{
			viewer.CopySelectedTextOrImageToClipboard();
		}

		/// <summary>
		///   Follows a link the LinkClicked event reported: shows its page or opens its URL.
		/// </summary>
		public void ExecuteLink(LinkClickedEventArgs e)
		{
			viewer.ExecuteLink(e);
		}

		#endregion

		#region Events

		/// <summary>
		///   Raised when a link in the document is clicked; call ExecuteLink to follow it.
		/// </summary>
		public event EventHandler<LinkClickedEventArgs> LinkClicked
		{
			add { viewer.LinkClicked += value; }
			remove { viewer.LinkClicked -= value; }
		}

		/// <summary>
		///   Raised when the selection changes.
		/// </summary>
		public event EventHandler<SelectionEventArgs> SelectionChanged
		{
			add { viewer.SelectionChanged += value; }
			remove { viewer.SelectionChanged -= value; }
		}

		/// <summary>
		///   Raised when a document has been loaded.
		/// </summary>
		public event EventHandler<DocumentLoadedEventArgs> DocumentLoaded
		{
			add { viewer.DocumentLoaded += value; }
			remove { viewer.DocumentLoaded -= value; }
		}

		/// <summary>
		///   Raised when the document is being closed.
		/// </summary>
		public event EventHandler<DocumentClosedEventArgs> DocumentClosed
		{
			add { viewer.DocumentClosed += value; }
			remove { viewer.DocumentClosed -= value; }
		}

		/// <summary>
		///   Raised when another page becomes the current one.
		/// </summary>
		public event EventHandler<CurrentPageEventArgs> CurrentPageChanged
		{
			add { viewer.CurrentPageChanged += value; }
			remove { viewer.CurrentPageChanged -= value; }
		}

		/// <summary>
		///   Raised when the zoom factor is changed by ZoomIn, ZoomOut or Zoom.
		/// </summary>
		public event EventHandler<ZoomEventArgs> ZoomChanged
		{
			add { viewer.ZoomChanged += value; }
			remove { viewer.ZoomChanged -= value; }
		}

		/// <summary>
		///   Raised when the mouse moves over the display area.
		/// </summary>
		public event EventHandler<DisplayAreaMouseMoveEventArgs> DisplayAreaMouseMoveChanged
		{
			add { viewer.DisplayAreaMouseMoveChanged += value; }
			remove { viewer.DisplayAreaMouseMoveChanged -= value; }
		}

		/// <summary>
		///   Raised when the display area is clicked; set Cancel to skip the viewer's handling.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseClicked
		{
			add { viewer.DisplayAreaMouseClicked += value; }
			remove { viewer.DisplayAreaMouseClicked -= value; }
		}

		/// <summary>
		///   Raised when the display area is double-clicked; set Cancel to skip the viewer's handling.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseDoubleClicked
		{
			add { viewer.DisplayAreaMouseDoubleClicked += value; }
			remove { viewer.DisplayAreaMouseDoubleClicked -= value; }
		}

		/// <summary>
		///   Raised when a mouse button is pressed in the display area; set Cancel to skip the viewer's handling.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseDown
		{
			add { viewer.DisplayAreaMouseDown += value; }
			remove { viewer.DisplayAreaMouseDown -= value; }
		}

		/// <summary>
		///   Raised when a mouse button is released in the display area; set Cancel to skip the viewer's handling.
		/// </summary>
		public event EventHandler<DisplayAreaMouseEventArgs> DisplayAreaMouseUp
		{
			add { viewer.DisplayAreaMouseUp += value; }
			remove { viewer.DisplayAreaMouseUp -= value; }
		}

		#endregion
	}
}
