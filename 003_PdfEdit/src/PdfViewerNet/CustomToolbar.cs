using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using PdfPrintingNet;
using PdfPrintingNet.PdfViewerNet;
using PdfPrintingNet.Properties;

namespace PdfViewerNet
{
	/// <summary>
	///   The viewer's toolbar: open, save, print, e-mail, page navigation, zoom, page views,
	///   rotation, bookmarks, document info and the search field. It works through the public
	///   PdfViewer control that hosts it.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class CustomToolbar : UserControl
	{
		private readonly PdfViewer owner;

		private readonly Color borderColor = Color.FromArgb(203, 203, 203);

		private readonly ToolTip toolTip = new ToolTip();

		private readonly List<Control> documentControls = new List<Control>();

		private readonly CustomTextBox pageNumberBox;

		private readonly Label pageCountLabel;

		private readonly CustomDropDown zoomDropDown;

		private readonly CustomSearchField searchField;

		/// <summary>
		/// Left edge for the next control; each is placed 4 pixels after the previous one.
		/// </summary>
		private int nextLeft = 4;

		/// <summary>
		/// True while ShowZoom sets the drop-down, so ZoomDropDown_ValueChanged does not zoom
		/// again.
		/// </summary>
		private bool updatingZoomValue;

		public CustomToolbar(PdfViewer owner)
		{
			this.owner = owner;
			BackColor = Color.FromArgb(245, 245, 245);
			Height = 36;

			AddButton(Resources.open_default, Resources.open_hover, Resources.open_disabled, "Open", (s, e) => Open(), false);
			AddButton(Resources.save_default, Resources.save_hover, Resources.save_disabled, "Save a copy", (s, e) => Save(), true);
			AddButton(Resources.print_default, Resources.print_hover, Resources.print_disabled, "Print", (s, e) => Print(), true);
			AddButton(Resources.email_default, Resources.email_hover, Resources.email_disabled, "E-mail", (s, e) => Email(), true);
			AddSeparator();
			AddButton(Resources.previouspage_default, Resources.previouspage_hover, Resources.previouspage_disabled, "Previous page", (s, e) => owner.GoToPreviousPage(), true);
			pageNumberBox = new CustomTextBox();
			pageNumberBox.BorderColor = borderColor;
			pageNumberBox.Width = 44;
			pageNumberBox.ValueChanged += PageNumberBox_ValueChanged;
			AddControl(pageNumberBox, true);
			pageCountLabel = new Label();
			pageCountLabel.AutoSize = true;
			// Set before AddControl, which centres only controls whose Top is still 0.
			pageCountLabel.Top = 10;
			pageCountLabel.Text = "/ 0";
			AddControl(pageCountLabel, false);
			AddButton(Resources.nextpage_default, Resources.nextpage_hover, Resources.nextpage_disabled, "Next page", (s, e) => owner.GoToNextPage(), true);
			AddButton(Resources.previousview_default, Resources.previousview_hover, Resources.previousview_disabled, "Previous view", (s, e) => owner.GoToPreviousVisitedPage(), true);
			AddButton(Resources.nextview_default, Resources.nextview_hover, Resources.nextview_disabled, "Next view", (s, e) => owner.GoToForwardVisitedPage(), true);
			AddSeparator();
			AddButton(Resources.zoomout_default, Resources.zoomout_hover, Resources.zoomout_disabled, "Zoom out", (s, e) => owner.ZoomOut(), true);
			zoomDropDown = new CustomDropDown();
			zoomDropDown.BorderColor = borderColor;
			zoomDropDown.ValueChanged += ZoomDropDown_ValueChanged;
			AddControl(zoomDropDown, true);
			AddButton(Resources.zoomin_default, Resources.zoomin_hover, Resources.zoomin_disabled, "Zoom in", (s, e) => owner.ZoomIn(), true);
			AddSeparator();
			AddButton(Resources.singlepage_default, Resources.singlepage_hover, Resources.singlepage_disabled, "Single page", (s, e) => owner.ViewType = PageViewType.Single, true);
			AddButton(Resources.multipage_default, Resources.multipage_hover, Resources.multipage_disabled, "Continuous pages", (s, e) => owner.ViewType = PageViewType.Continuous, true);
			AddButton(Resources.counterclockwise_default, Resources.counterclockwise_hover, Resources.counterclockwise_disabled, "Rotate anticlockwise", (s, e) => owner.Rotate(false), true);
			AddButton(Resources.clockwise_default, Resources.clockwise_hover, Resources.clockwise_disabled, "Rotate clockwise", (s, e) => owner.Rotate(true), true);
			AddSeparator();
			AddButton(Resources.bookmark_default, Resources.bookmark_hover, Resources.bookmark_disabled, "Bookmarks", (s, e) => ShowBookmarks(), true);
			AddButton(Resources.documentinfo_default, Resources.documentinfo_hover, Resources.documentinfo_disabled, "Document info", (s, e) => ShowDocumentInfo(), true);
			AddSeparator();
			searchField = new CustomSearchField();
			searchField.BorderColor = borderColor;
			AddControl(searchField, true);

			owner.ZoomChanged += (s, e) => ShowZoom();
			// Keeps the box in step with page changes made by the viewer itself.
			owner.CurrentPageChanged += (s, e) => pageNumberBox.Value = e.CurrentPageNumber.ToString(CultureInfo.InvariantCulture);
			// Last, once every control exists: sets the enabled state and texts for the current
			// document, or for none.
			DocumentChanged();
		}

		private void AddControl(Control control, bool needsDocument)
		{
			control.Left = nextLeft;
			// A control that set its own Top keeps it; others are centred: a 26-high button in the
			// 36-high bar gets Top 5.
			if (control.Top == 0)
			{
				control.Top = (Height - control.Height) / 2;
			}
			Controls.Add(control);
			// Controls go left to right in the order they are added, so the constructor's order is
			// the toolbar's order.
			nextLeft = control.Right + 4;
			if (needsDocument)
			{
				// Only these are enabled and disabled with the document.
				documentControls.Add(control);
			}
		}

		private void AddButton(Bitmap image, Bitmap hoverImage, Bitmap disabledImage, string toolTipText, EventHandler click, bool needsDocument)
		{
			CustomButton button = new CustomButton();
			button.Size = new Size(26, 26);
			button.BackgroundImage = image;
			button.BackgroundImageLayout = ImageLayout.Stretch;
			// The icons are blank placeholders, so the buttons keep their standard frame.
			button.FlatStyle = FlatStyle.Standard;
			button.MouseEnter += (s, e) => button.BackgroundImage = hoverImage;
			button.MouseLeave += (s, e) => button.BackgroundImage = image;
			button.EnabledChanged += (s, e) => button.BackgroundImage = button.Enabled ? image : disabledImage;
			button.Click += click;
			toolTip.SetToolTip(button, toolTipText);
			AddControl(button, needsDocument);
		}

		private void AddSeparator()
		{
			CustomSeparator separator = new CustomSeparator();
			separator.BackColor = borderColor;
			AddControl(separator, false);
		}

		/// <summary>
		///   Brings the toolbar up to date after a document was loaded or closed.
		/// </summary>
		internal void DocumentChanged()
		{
			bool loaded = owner.IsDocumentLoaded;
			foreach (Control control in documentControls)
			{
				control.Enabled = loaded;
			}
			// The count is shown even without a document, from NumberOfPages.
			pageCountLabel.Text = "/ " + owner.NumberOfPages.ToString(CultureInfo.InvariantCulture);
			pageNumberBox.Value = loaded ? owner.CurrentPageNumber.ToString(CultureInfo.InvariantCulture) : string.Empty;
			if (!loaded)
			{
				// Without a document, zoom and search are cleared and no zoom values are loaded.
				zoomDropDown.ResetValue();
				searchField.ResetSearch();
				return;
			}
			// A copy is sorted, so the viewer's own list keeps its order.
			List<float> zoomValues = new List<float>(owner.StandardZoomValues);
			zoomValues.Sort();
			zoomDropDown.SetStandardZoomValues(zoomValues);
			ShowZoom();
		}

		private void ShowZoom()
		{
			// Set around both assignments, since either may raise ValueChanged.
			updatingZoomValue = true;
			zoomDropDown.FitToPage = Percent(owner.FitToPageZoomLevel);
			zoomDropDown.Value = Percent(owner.ZoomLevel);
			updatingZoomValue = false;
		}

		private static string Percent(float zoomLevel)
		{
			// Rounded to two decimals in the current culture, the same culture float.TryParse uses
			// when the value is read back: 1.5 shows "150%", 0.333333 shows "33.33%".
			return Math.Round(zoomLevel * 100, 2).ToString(CultureInfo.CurrentCulture) + "%";
		}

		private void ZoomDropDown_ValueChanged(object sender, EventArgs e)
		{
			float percent;
			// Text that is not a number, and zero or negative percentages, are ignored.
			if (updatingZoomValue || !float.TryParse(zoomDropDown.Value.TrimEnd('%'), out percent) || percent <= 0)
			{
				return;
			}
			// Percent back to a factor: "150%" zooms to 1.5.
			owner.Zoom(percent / 100f);
		}

		private void PageNumberBox_ValueChanged(object sender, EventArgs e)
		{
			int pageNumber;
			// Non-numeric input is ignored; the range is left to GoToPage.
			if (int.TryParse(pageNumberBox.Value, out pageNumber))
			{
				owner.GoToPage(pageNumber);
			}
		}

		/// <summary>
		///   Finds the next place of the text and shows it.
		/// </summary>
		public void SearchNext(string text, bool matchCase, bool wholeWordOnly)
		{
			owner.SearchNext(text, matchCase, wholeWordOnly);
		}

		/// <summary>
		///   Finds the previous place of the text and shows it.
		/// </summary>
		public void SearchPrevious(string text, bool matchCase, bool wholeWordOnly)
		{
			owner.SearchPrevious(text, matchCase, wholeWordOnly);
		}

		/// <summary>
		///   Selects the text of all pages.
		/// </summary>
		public void SelectAllText()
		{
			owner.SelectAllText();
		}

		private void Open()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				string errorMessage;
				// The first attempt has no password; only when it fails is the user asked.
				if (!owner.LoadDocument(dialog.FileName, null, out errorMessage))
				{
					string password = AskPassword();
					// Cancelling shows the error of the first attempt; otherwise that of the
					// second.
					if (password == null || !owner.LoadDocument(dialog.FileName, password, out errorMessage))
					{
						MessageBox.Show(this, errorMessage, "Open", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		/// <summary>
		///   Asks for the password of a document that did not open; null when cancelled.
		/// </summary>
		private string AskPassword()
		{
			using (Form form = new Form())
			{
				TextBox passwordBox = new TextBox { UseSystemPasswordChar = true, Location = new Point(10, 30), Width = 260 };
				Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(114, 60) };
				form.Text = "Password";
				form.ClientSize = new Size(280, 95);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.Controls.Add(new Label { Text = "The document may need a password:", Location = new Point(10, 8), AutoSize = true });
				form.Controls.Add(passwordBox);
				form.Controls.Add(okButton);
				form.AcceptButton = okButton;
				// Enter confirms; closing the window returns Cancel, which gives null.
				return form.ShowDialog(this) == DialogResult.OK ? passwordBox.Text : null;
			}
		}

		private void Save()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "PDF files (*.pdf)|*.pdf";
				// Suggests the open file's name, or document.pdf for a document with no file name.
				dialog.FileName = string.IsNullOrEmpty(owner.FileName) ? "document.pdf" : Path.GetFileName(owner.FileName);
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				// A document loaded from memory is written from its bytes; otherwise the file on
				// disk is copied, overwriting the target.
				if (owner.PdfContent != null)
				{
					File.WriteAllBytes(dialog.FileName, owner.PdfContent);
				}
				else
				{
					File.Copy(owner.FileName, dialog.FileName, true);
				}
			}
		}

		/// <summary>
		///   Prints the document through PdfPrint on the printer chosen in the print dialog.
		/// </summary>
		private void Print()
		{
			using (PrintDialog dialog = new PrintDialog())
			{
				dialog.UseEXDialog = true;
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				PdfPrint pdfPrint = new PdfPrint();
				pdfPrint.PrinterName = dialog.PrinterSettings.PrinterName;
				pdfPrint.Copies = dialog.PrinterSettings.Copies;
				PdfPrint.Status status;
				if (owner.PdfContent != null)
				{
					// The in-memory document is loaded again with the same password and disposed
					// when printing ends.
					using (PdfPrintDocument document = PdfPrintDocument.Load(owner.PdfContent, owner.Password, !Helper.DisableAutomaticFlatten, true, false, false, false))
					{
						status = pdfPrint.Print(document);
					}
				}
				else
				{
					status = pdfPrint.Print(owner.FileName, owner.Password);
				}
				if (status != PdfPrint.Status.OK)
				{
					MessageBox.Show(this, status.ToString(), "Print", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		///   Starts the mail program with a new message about the document.
		/// </summary>
		private void Email()
		{
			string name = string.IsNullOrEmpty(owner.FileName) ? "document.pdf" : Path.GetFileName(owner.FileName);
			try
			{
				// The name is escaped so spaces or '&' cannot break the mailto URI; only a subject
				// is set.
				Process.Start("mailto:?subject=" + Uri.EscapeDataString(name));
			}
			catch (Exception ex)
			{
				// Failure to start a mail program is reported, not thrown.
				MessageBox.Show(this, ex.Message, "E-mail", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		///   Shows the bookmarks of the document in a window; clicking one shows its page.
		/// </summary>
		private void ShowBookmarks()
		{
			TreeView tree = new TreeView { Dock = DockStyle.Fill };
			AddBookmarks(tree.Nodes, owner.TableOfContent);
			// Each node's Tag holds its page number as an int, set by AddBookmarks.
			tree.NodeMouseClick += (s, e) => owner.GoToPage((int)e.Node.Tag);
			// Modeless and owned by this control, so it is not disposed here; closing the window
			// disposes it.
			Form form = new Form();
			form.Text = "Bookmarks";
			form.ClientSize = new Size(260, 400);
			form.StartPosition = FormStartPosition.Manual;
			form.Location = PointToScreen(new Point(0, Height));
			form.Controls.Add(tree);
			form.Show(this);
		}

		private static void AddBookmarks(TreeNodeCollection nodes, PdfBookmarkCollection bookmarks)
		{
			foreach (PdfBookmark bookmark in bookmarks)
			{
				TreeNode node = nodes.Add(bookmark.Title);
				node.Tag = bookmark.PageNumber;
				AddBookmarks(node.Nodes, bookmark.Children);
			}
		}

		/// <summary>
		///   Shows the document information, permissions and fonts in a dialog.
		/// </summary>
		public void ShowDocumentInfo()
		{
			// Nothing is shown without a document.
			if (!owner.IsDocumentLoaded)
			{
				return;
			}
			using (Form form = new Form())
			{
				ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
				list.Columns.Add("Property", 180);
				list.Columns.Add("Value", 300);
				AddInfoGroup(list, "Document", owner.DocumentProperties);
				AddInfoGroup(list, "Permissions", owner.PermissionProperties);
				ListViewGroup fonts = list.Groups.Add("Fonts", "Fonts");
				foreach (string font in owner.DocumentFonts)
				{
					// Fonts have names only, so the value column is empty.
					list.Items.Add(new ListViewItem(new[] { font, string.Empty }, fonts));
				}
				form.Text = Helper.LanguageStrings["viewer.contextmenu.documentinfo"];
				form.ClientSize = new Size(500, 400);
				form.StartPosition = FormStartPosition.CenterParent;
				Button closeButton = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
				form.Controls.Add(list);
				form.Controls.Add(closeButton);
				form.CancelButton = closeButton;
				// Modal; the using block disposes it once closed.
				form.ShowDialog(this);
			}
		}

		private static void AddInfoGroup(ListView list, string name, Dictionary<string, string> values)
		{
			ListViewGroup group = list.Groups.Add(name, name);
			foreach (KeyValuePair<string, string> value in values)
			{
				list.Items.Add(new ListViewItem(new[] { value.Key, value.Value }, group));
			}
		}
	}
}
