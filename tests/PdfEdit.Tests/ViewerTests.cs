/*
 * Exercises the PdfViewer control in a shown window. MakePdf writes small text PDFs in memory,
 * ShowViewer hosts the control in a form, and Pump runs the message loop so that pages get
 * painted. Picture copies the control's pixels from the screen, WhiteArea finds the displayed page
 * in them, and CountPixels measures ink, selection or trial text inside an area. Inner reaches the
 * TWPDFViewer behind the public control for scrolling, zoom at load, translations and selection
 * colour. Each test builds and disposes its own form and viewer, and the ones that take
 * screenshots need the window uncovered on screen.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PdfPrintingNet.PdfViewerNet;
using PdfViewerNet;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// The viewer control as a host uses it, in a window under Xvfb, on PDFs the tests write.
    /// </summary>
    public class ViewerTests
    {
        /// <summary>
        /// Three one-line pages; the search test relies on "fox" and "over" appearing only on page
        /// 2, and "page" only on pages 1 and 3.
        /// </summary>
        private static readonly string[] PageTexts = { "Hello viewer page one", "The quick brown fox jumps over", "Third page text here" };

        /// <summary>
        /// A small PDF with one line of Helvetica text at the top of each A4 page.
        /// </summary>
        private static byte[] MakePdf(params string[] pageTexts)
        {
            int pageCount = pageTexts.Length;
            // Objects 1 to 3 are the catalog, the page tree and the shared Helvetica font. Page i
            // is object 4 + 2i at array index 3 + 2i, and its content object 5 + 2i follows it, so
            // one page gives five objects.
            string[] objects = new string[3 + 2 * pageCount];
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pageCount; i++)
            {
                int page = 4 + 2 * i;
                // The text goes into a PDF literal string unescaped, so the PDF parser reads any
                // backslash sequences in it. It is drawn 24 points tall with its baseline 760
                // points up, near the top of the 842-point page.
                string content = "BT /F1 24 Tf 72 760 Td (" + pageTexts[i] + ") Tj ET";
                kids.Append(page).Append(" 0 R ");
                objects[page - 1] = "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (page + 1) + " 0 R >>";
                objects[page] = "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream";
            }
            objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
            objects[1] = "<< /Type /Pages /Kids [" + kids + "] /Count " + pageCount + " >>";
            objects[2] = "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>";

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            // The xref lists one entry per object plus the free entry for object 0, which has
            // generation 65535.
            StringBuilder xref = new StringBuilder("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                // Each entry is the 10-digit offset at which the object is about to be written;
                // character offsets equal byte offsets because the output is ASCII.
                xref.Append(pdf.Length.ToString("D10")).Append(" 00000 n \n");
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xrefOffset = pdf.Length;
            // startxref points at the xref table written right after the last object. /Size counts
            // object 0 too, so three pages give 9 + 1 = 10.
            pdf.Append(xref).Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xrefOffset).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// Lets the window paint and the viewer's render threads finish.
        /// </summary>
        private static void Pump(int milliseconds = 1500)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Calls DoEvents with 20 ms sleeps until the time is up, so painting and callbacks
            // from render threads are handled on this thread. The delay is fixed and is not tied
            // to rendering having finished.
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        private static Form ShowViewer(out PdfViewer viewer)
        {
            // The caller owns and disposes the returned form, and the viewer with it; the short
            // pump lets the window appear and lay out before a document is loaded.
            Form form = new Form { Size = new Size(900, 700) };
            viewer = new PdfViewer { Dock = DockStyle.Fill };
            form.Controls.Add(viewer);
            form.Show();
            Pump(300);
            return form;
        }

        /// <summary>
        /// The bounds of the pure white pixels (the page shown) below the toolbar in a picture of
        /// the control.
        /// </summary>
        private static Rectangle WhiteArea(Bitmap picture)
        {
            // Starts with an empty box and widens it over every exactly white pixel from row 40
            // down. Comparing ToArgb values matches a screen pixel against White by value, because
            // Color equality also compares names.
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 40; y < picture.Height; y++)
            {
                for (int x = 0; x < picture.Width; x++)
                {
                    if (picture.GetPixel(x, y).ToArgb() == Color.White.ToArgb())
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            // The right and bottom edges are made exclusive, e.g. white at columns 100 to 299
            // gives Left 100 and Width 200; with no white pixel the result is Rectangle.Empty.
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        /// <summary>
        /// The pixels in an area of a picture that match.
        /// </summary>
        private static int CountPixels(Bitmap picture, Rectangle area, Func<Color, bool> match)
        {
            int count = 0;
            // Right and Bottom are exclusive, so an area from WhiteArea is counted exactly, and an
            // empty area counts 0.
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    count += match(picture.GetPixel(x, y)) ? 1 : 0;
                }
            }
            return count;
        }

        /// <summary>
        /// The viewer inside the public control, for what only it offers.
        /// </summary>
        private static TWPDFViewer Inner(PdfViewer viewer)
        {
            // Single throws unless there is exactly one such child control.
            return viewer.Controls.OfType<TWPDFViewer>().Single();
        }

        /// <summary>
        /// What the control shows on the screen.
        /// </summary>
        private static Bitmap Picture(Control control)
        {
            Bitmap picture = new Bitmap(control.Width, control.Height);
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                // CopyFromScreen reads what is on the screen at the control's position, so the
                // window must be shown and not covered.
                graphics.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
            }
            return picture;
        }

        /// <summary>
        /// Walks the public API on one document: page navigation, zoom steps around fit-to-page,
        /// rotation seen in a screenshot, search, and copying all text.
        /// </summary>
        [Fact]
        public void ViewerLoadsPagesZoomsRotatesSearchesAndCopies()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                Assert.True(viewer.LoadDocument(MakePdf(PageTexts), null, out errorMessage), errorMessage);
                Assert.Equal(3, viewer.NumberOfPages);
                Assert.Equal(1, viewer.CurrentPageNumber);

                viewer.GoToPage(2);
                Assert.Equal(2, viewer.CurrentPageNumber);
                viewer.GoToNextPage();
                Assert.Equal(3, viewer.CurrentPageNumber);

                float fit = viewer.ZoomLevel;
                Assert.Equal(viewer.FitToPageZoomLevel, fit);
                // One step in and two steps out must end below the fit zoom, and ZoomToFit must
                // restore exactly the level set at load.
                Assert.True(viewer.ZoomIn());
                Assert.True(viewer.ZoomLevel > fit);
                Assert.True(viewer.ZoomOut());
                Assert.True(viewer.ZoomOut());
                Assert.True(viewer.ZoomLevel < fit);
                viewer.ZoomToFit();
                Assert.Equal(fit, viewer.ZoomLevel);

                viewer.ViewType = PageViewType.Single;
                Assert.Equal(PageViewType.Single, viewer.ViewType);
                viewer.GoToPage(1);
                Pump();
                // In single view the white area is page 1 itself, taller than wide. Rotate(true)
                // must make it wider than tall, and Rotate(false) turns it back.
                Rectangle portrait = WhiteArea(Picture(viewer));
                Assert.True(portrait.Height > portrait.Width, portrait.ToString());
                viewer.Rotate(true);
                Pump();
                Rectangle landscape = WhiteArea(Picture(viewer));
                Assert.True(landscape.Width > landscape.Height, landscape.ToString());
                viewer.Rotate(false);
                viewer.ViewType = PageViewType.Continuous;
                Assert.Equal(PageViewType.Continuous, viewer.ViewType);

                // SearchNext returns the page of the next match or -1. With the first flag false,
                // "FOX" finds "fox" on page 2 and moves there; with it true, nothing matches.
                Assert.Equal(2, viewer.SearchNext("FOX", false, false));
                Assert.Equal(2, viewer.CurrentPageNumber);
                Assert.Equal(-1, viewer.SearchNext("FOX", true, false));
                // Search continues from the last match and wraps: from page 2 the next "page" is
                // on page 3, and the one after that on page 1.
                Assert.Equal(3, viewer.SearchNext("page", false, false));
                Assert.Equal(1, viewer.SearchNext("page", false, false));
                // The last word of a page, as a whole word.
                Assert.Equal(2, viewer.SearchNext("over", false, true));

                viewer.SelectAllText();
                viewer.CopySelectionToClipboard();
                // The copy must hold the text of all three pages, not only the current one.
                string copied = Clipboard.GetText();
                foreach (string text in PageTexts)
                {
                    Assert.Contains(text, copied);
                }
            }
        }

        /// <summary>
        /// Checks that a CR LF is a word bound for whole-word search and that a match cannot run
        /// past the end of the page.
        /// </summary>
        [Fact]
        public void SearchTakesLineBreaksAsWordBoundsUpToThePageEnd()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                // The string's \r\n reach the page text as CR and LF, as between lines.
                Assert.True(viewer.LoadDocument(MakePdf("The quick brown fox jumps\\r\\nover the lazy dog\\r\\n"), null, out errorMessage), errorMessage);
                // A match running into the line break that ends the page.
                Assert.Equal(-1, viewer.SearchNext("dogs", false, false));
                // Whole words at the end and the start of a line, and across it.
                Assert.Equal(1, viewer.SearchNext("jumps", false, true));
                Assert.Equal(1, viewer.SearchNext("over", false, true));
                // "jumps over" spans the line break, so the CR LF is expected to match the space
                // in the search text.
                Assert.Equal(1, viewer.SearchNext("jumps over", false, true));
            }
        }

        /// <summary>
        /// Zooming in must scale the vertical scroll position by the zoom ratio, within 2 pixels,
        /// and zooming back must return it to about 600; e.g. going from zoom 0.8 to 1.0 moves 600
        /// to 750.
        /// </summary>
        [Fact]
        public void ZoomKeepsTheScrolledContentInView()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                Assert.True(viewer.LoadDocument(MakePdf(PageTexts), null, out errorMessage), errorMessage);
                Pump(300);
                TWPDFViewer view = Inner(viewer);
                // The scroll position is set and read on the inner viewer, hence Inner.
                view.SetVerticalScrollPosition(600);
                float zoom = viewer.ZoomLevel;
                Assert.True(viewer.ZoomIn());
                Pump(300);
                Assert.InRange(view.VerticalScrollPosition(), 600 * viewer.ZoomLevel / zoom - 2, 600 * viewer.ZoomLevel / zoom + 2);
                Assert.True(viewer.ZoomOut());
                Pump(300);
                Assert.InRange(view.VerticalScrollPosition(), 597, 603);
            }
        }

        /// <summary>
        /// After being dropped from the cache, page 6 must show dark text again rather than an
        /// empty white page.
        /// </summary>
        [Fact]
        public void PageDroppedFromTheBitmapCacheIsRenderedAgain()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                Assert.True(viewer.LoadDocument(MakePdf("1", "2", "3", "4", "5", "6", "7", "8"), null, out errorMessage), errorMessage);
                viewer.ViewType = PageViewType.Single;
                Pump();
                // Pages 2 to 6 are asked for before any is rendered; page 6 is rendered first, so
                // pages 7 and 8 push it out of the five-page cache.
                PictureBox display = Inner(viewer).PDFView;
                for (int page = 2; page <= 6; page++)
                {
                    viewer.GoToPage(page);
                    // Refresh repaints at once, so each of pages 2 to 6 is requested in turn
                    // without pumping in between.
                    display.Refresh();
                }
                Pump();
                viewer.GoToPage(7);
                Pump();
                viewer.GoToPage(8);
                Pump();
                viewer.GoToPage(6);
                Pump();
                Bitmap picture = Picture(viewer);
                // Dark means red below 200, counted inside the white page area only.
                int ink = CountPixels(picture, WhiteArea(picture), c => c.R < 200);
                Assert.True(ink > 50, "dark pixels on page 6: " + ink);
            }
        }

        /// <summary>
        /// An invalid key must leave the viewer drawing grey trial text near the bottom of the
        /// page.
        /// </summary>
        [Fact]
        public void UnlicensedViewerDrawsTrialText()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                Assert.True(viewer.LoadDocument(MakePdf("Top line only"), null, out errorMessage), errorMessage);
                Assert.False(viewer.SetLicenseInfo("Demo Company", "not a key"));
                // The trial line is drawn 80 pixels above the page bottom, where this page has no
                // text, once the page has been rendered.
                int grey = 0;
                // Retries every 200 ms for up to 50 attempts (10 s). Grey means equal channels
                // with red below 230, counted from 90 to 40 pixels above the page's bottom edge.
                for (int attempt = 0; attempt < 50 && grey <= 50; attempt++)
                {
                    Pump(200);
                    Bitmap picture = Picture(viewer);
                    Rectangle page = WhiteArea(picture);
                    grey = CountPixels(picture, Rectangle.FromLTRB(page.Left, page.Bottom - 90, page.Right, page.Bottom - 40), c => c.R < 230 && c.R == c.G && c.G == c.B);
                }
                Assert.True(grey > 50, "grey pixels: " + grey);
            }
        }

        [Fact]
        public void WrongPasswordReportsError()
        {
            string plain = Path.GetTempFileName();
            string encrypted = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(plain, MakePdf("Secret page"));
                string output, errors;
                // qpdf writes an AES-256 copy with the user password "user" and the owner password
                // "owner".
                Assert.Equal(0, Tool.Run("qpdf", "--encrypt user owner 256 -- \"" + plain + "\" \"" + encrypted + "\"", out output, out errors));

                PdfViewer viewer;
                using (Form form = ShowViewer(out viewer))
                {
                    string errorMessage;
                    // A wrong password must fail with a message and leave no document loaded; the
                    // same viewer then loads the file with the right password.
                    Assert.False(viewer.LoadDocument(encrypted, "wrong", out errorMessage));
                    Assert.False(string.IsNullOrEmpty(errorMessage));
                    Assert.False(viewer.IsDocumentLoaded);
                    Assert.True(viewer.LoadDocument(encrypted, "user", out errorMessage), errorMessage);
                    Assert.Equal(1, viewer.NumberOfPages);
                }
            }
            finally
            {
                // Both temporary files are removed even after a failed assertion.
                File.Delete(plain);
                File.Delete(encrypted);
            }
        }

        [Fact]
        public void LaunchLinkStartsOnlyWhenTheUserAgrees()
        {
            string script = Path.GetTempFileName();
            string marker = script + ".started";
            try
            {
                // The script only creates the marker file, so the marker's existence shows whether
                // the link started the script.
                File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
                string output, errors;
                Assert.Equal(0, Tool.Run("chmod", "+x \"" + script + "\"", out output, out errors));
                PdfViewer viewer;
                using (Form form = ShowViewer(out viewer))
                using (Timer timer = new Timer { Interval = 200 })
                {
                    // The timer answers the viewer's question, first No, then Yes.
                    DialogResult answer = DialogResult.No;
                    // Every 200 ms, sets the current answer on each modal form, which closes it
                    // with that result. The handler reads answer when it runs, so changing the
                    // variable changes later replies.
                    timer.Tick += (sender, e) =>
                    {
                        for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                        {
                            if (Application.OpenForms[i].Modal)
                            {
                                Application.OpenForms[i].DialogResult = answer;
                            }
                        }
                    };
                    timer.Start();
                    var link = new global::PdfViewerNet.LinkClickedEventArgs(PdfPrintingNet.DestinationType.LaunchApplication, script, false);
                    viewer.ExecuteLink(link);
                    // With No, the script must not have run after a second of pumping.
                    Pump(1000);
                    Assert.False(File.Exists(marker));
                    answer = DialogResult.Yes;
                    viewer.ExecuteLink(link);
                    // With Yes, waits up to 50 x 100 ms for the script to create the marker.
                    for (int attempt = 0; attempt < 50 && !File.Exists(marker); attempt++)
                    {
                        Pump(100);
                    }
                    Assert.True(File.Exists(marker));
                }
            }
            finally
            {
                File.Delete(script);
                File.Delete(marker);
            }
        }

        [Fact]
        public void ContinuousViewScrolledPastTheLastPageShowsTheLastPage()
        {
            // Builds the continuous page view directly on a plain 400 x 300 form, without the
            // PdfViewer control, and scrolls a 30-page document to its end; the page counted as
            // current must be the last.
            using (Form form = new Form { Size = new Size(400, 300) })
            {
                form.Show();
                string[] texts = new string[30];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = "Page " + (i + 1);
                }
                float zoom = -1f;
                ContinuousPageViewDocument view = new ContinuousPageViewDocument(null, MakePdf(texts), null, form, ref zoom, false, false, false);
                // The extra tenth of scroll range reaches below the last page.
                view.VerticalScrollPosition = view.MaxVerticalScroll;
                // Recomputes the current page from what the display area shows at the new scroll
                // position.
                view.SetPageNumberFromDisplayArea();
                Assert.Equal(30, view.CurrentPageNumber);
                // Close releases the view before the form is disposed.
                view.Close();
            }
        }

        [Fact]
        public void MoveScrollVerticalForMovesTheView()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                Assert.True(viewer.LoadDocument(MakePdf(PageTexts), null, out errorMessage), errorMessage);
                TWPDFViewer inner = Inner(viewer);
                Pump(300);
                // MoveScrollVerticalFor moves relative to the current position and clamps at both
                // ends; at this window size, 700 from the top lands inside page 2.
                inner.MoveScrollVerticalFor(700);
                Assert.Equal(700, inner.VerticalScrollPosition());
                Assert.Equal(2, viewer.CurrentPageNumber);
                // A step past the end stops at the end.
                inner.MoveScrollVerticalFor(100000);
                Assert.Equal(3, viewer.CurrentPageNumber);
                inner.MoveScrollVerticalFor(-100000);
                Assert.Equal(0, inner.VerticalScrollPosition());
                Assert.Equal(1, viewer.CurrentPageNumber);
            }
        }

        /// <summary>
        /// Loading through the inner viewer with an explicit zoom of 0.5 must keep that zoom in
        /// both view types, instead of the fit zoom that a plain load gives.
        /// </summary>
        [Theory]
        [InlineData(PageViewType.Continuous)]
        [InlineData(PageViewType.Single)]
        public void DocumentLoadedAtAChosenZoomShowsThatZoom(PageViewType viewType)
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage = null;
                Assert.True(Inner(viewer).LoadDocument(null, MakePdf(PageTexts), null, viewType, ref errorMessage, 0.5f), errorMessage);
                Assert.Equal(0.5f, viewer.ZoomLevel);
            }
        }

        /// <summary>
        /// After ApplyTranslations the first context menu item must still read Copy.
        /// </summary>
        [Fact]
        public void TranslatedContextMenuKeepsTheCopyLabel()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                Assert.True(viewer.LoadDocument(MakePdf(PageTexts), null, out errorMessage), errorMessage);
                Inner(viewer).ApplyTranslations();
                Assert.Equal("Copy", Inner(viewer).PDFView.ContextMenuStrip.Items[0].Text);
            }
        }

        /// <summary>
        /// A fully opaque selection colour must still be drawn translucent so the text stays
        /// visible; pure red pixels would mean the selection covered the page.
        /// </summary>
        [Fact]
        public void OpaqueSelectionColorStillShowsTheText()
        {
            PdfViewer viewer;
            using (Form form = ShowViewer(out viewer))
            {
                string errorMessage;
                Assert.True(viewer.LoadDocument(MakePdf(PageTexts), null, out errorMessage), errorMessage);
                Inner(viewer).SelectionColor = Color.Red;
                viewer.SelectAllText();
                // Red at the selection's alpha over white paper is (255, 175, 175); opaque red hides the text.
                int translucent = 0;
                Bitmap picture = null;
                Rectangle belowToolbar = Rectangle.Empty;
                // Polls every 200 ms for up to 25 attempts (5 s) until the translucent tint
                // appears below row 40; the opaque count is taken on the last picture.
                for (int attempt = 0; attempt < 25 && translucent == 0; attempt++)
                {
                    Pump(200);
                    picture = Picture(viewer);
                    belowToolbar = Rectangle.FromLTRB(0, 40, picture.Width, picture.Height);
                    translucent = CountPixels(picture, belowToolbar, c => c.R == 255 && c.G == 175 && c.B == 175);
                }
                int opaque = CountPixels(picture, belowToolbar, c => c.R == 255 && c.G == 0 && c.B == 0);
                Assert.True(translucent > 0 && opaque == 0, "translucent " + translucent + ", opaque " + opaque);
            }
        }
    }
}
