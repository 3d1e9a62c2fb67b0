/*
 * Drives PdfPrint jobs into a CUPS queue and reads back what the queue wrote. ColourPdf builds
 * PDFs whose pages are each one solid colour. PrintAndRead runs one print action under a unique
 * title, waits for the queue to empty, and turns the resulting PDF into bitmaps with pdftoppm.
 * PageNumber, HasMark and DrawnWidth then inspect those bitmaps for page order, overlays and drawn
 * size. Tests that need the queue call CupsReady first and return without asserting when CUPS is
 * absent; the last two tests use an unknown printer and need no queue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PdfPrintingNet;
using Xunit;
using Xunit.Abstractions;

namespace PdfEdit.Tests
{
    /// <summary>
    /// Printing through PdfPrint to the CUPS-PDF queue "PDF" (raw engines through the stubs/win32
    /// stand-in, PrintDocument engines through Mono). Each test page is one colour, so the pages of
    /// the resulting PDF, turned to bitmaps, show which PDF pages were printed and how large.
    /// </summary>
    public class PrintingTests
    {
        private const string Queue = "PDF";
        /// <summary>
        /// PageNumber matches against these three colours, so ColourPdf can build at most three
        /// pages: blue (0,0,255), green (0,160,0) and orange (255,160,0).
        /// </summary>
        private static readonly Color[] PageColours = { Color.FromArgb(0, 0, 255), Color.FromArgb(0, 160, 0), Color.FromArgb(255, 160, 0) };
        private readonly ITestOutputHelper output;

        public PrintingTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        private static PdfPrintDocument ColourPages(int count)
        {
            return PdfPrintDocument.Load(ColourPdf(count), null, true, true, false, false, false);
        }

        /// <summary>
        /// A PDF of A4 pages, page i filled with PageColours[i].
        /// </summary>
        private static byte[] ColourPdf(int count)
        {
            // The Catalog is object 1 and the page tree object 2; page i gets reference 3 + 2i and
            // its content stream 4 + 2i, which are the 1-based positions at which the loop below
            // appends them (for three pages: pages 3, 5, 7 and contents 4, 6, 8).
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, count).Select(i => (3 + 2 * i) + " 0 R")) + "] /Count " + count + " >>" };
            for (int i = 0; i < count; i++)
            {
                Color c = PageColours[i];
                // Fills the whole 595 x 842 point MediaBox with the page colour. Channels are
                // scaled to 0..1 with the invariant culture, so the decimal point is always '.',
                // e.g. green gives "0 0.627 0 rg 0 0 595 842 re f".
                string content = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} rg 0 0 595 842 re f", c.R / 255.0, c.G / 255.0, c.B / 255.0);
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents " + (4 + 2 * i) + " 0 R >>");
                // /Length is the character count of the content, which equals its byte count
                // because the content is ASCII.
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            return PdfEngineTests.MakePdf(objects.ToArray());
        }

        private static string Run(string file, string arguments)
        {
            string output, errors;
            int exitCode = Tool.Run(file, arguments, out output, out errors);
            // Folds the exit code into the text as "code:output", so callers test success with
            // StartsWith("0:") and a successful empty result with == "0:".
            return exitCode + ":" + output + errors;
        }

        /// <summary>
        /// Starts cupsd and adds the CUPS-PDF queue when missing (as .ci/run does); false when CUPS
        /// is not installed.
        /// </summary>
        private bool CupsReady()
        {
            const string ppd = "/usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd";
            // Both the scheduler binary and the CUPS-PDF driver file must exist; otherwise each
            // calling test returns early and passes without checking anything.
            if (!File.Exists("/usr/sbin/cupsd") || !File.Exists(ppd))
            {
                output.WriteLine("skipped: cups or printer-driver-cups-pdf is not installed");
                return false;
            }
            if (!Run("lpstat", "-r").Contains("is running"))
            {
                Run("/usr/sbin/cupsd", "");
                // After cupsd is started, the scheduler is polled for up to 50 x 100 ms = 5 s
                // until lpstat -r reports it running.
                for (int i = 0; i < 50 && !Run("lpstat", "-r").Contains("is running"); i++)
                    Thread.Sleep(100);
            }
            // lpstat -p exits non-zero for an unknown queue, and only then is the queue created
            // with lpadmin, enabled (-E) and bound to the cups-pdf backend with the driver's PPD.
            if (!Run("lpstat", "-p " + Queue).StartsWith("0:"))
                Run("/usr/sbin/lpadmin", "-p " + Queue + " -E -v cups-pdf:/ -P " + ppd);
            return true;
        }

        /// <summary>
        /// CUPS-PDF's output folder (Out in cups-pdf.conf).
        /// </summary>
        private static string OutputFolder()
        {
            string line = File.ReadAllLines("/etc/cups/cups-pdf.conf").FirstOrDefault(l => l.StartsWith("Out "));
            // Takes the first line beginning with "Out " and drops those four characters; with no
            // such line the folder is ${HOME}/PDF. ${HOME} is then replaced from the environment,
            // so HOME=/tmp/h yields /tmp/h/PDF.
            string folder = line == null ? "${HOME}/PDF" : line.Substring(4).Trim();
            return folder.Replace("${HOME}", Environment.GetEnvironmentVariable("HOME"));
        }

        /// <summary>
        /// Prints under a fresh job title and returns the pages of the PDF the queue wrote. Mono's
        /// PrintDocument drops the title (its jobs are "Untitled"), so a new Untitled file counts too.
        /// </summary>
        private List<Bitmap> PrintAndRead(Action<string> print)
        {
            // A new title per call, "pt" plus ten hex digits, tells this job's file apart from
            // earlier output and names the PNGs that pdftoppm writes.
            string title = "pt" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string folder = OutputFolder();
            // Files already in the folder are remembered so that only a file created by this job
            // is picked up; a missing folder counts as empty.
            var before = new HashSet<string>(Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0]);
            print(title);
            string file = null;
            // Polls every 100 ms for up to 600 rounds (60 s), and looks for the file only when
            // lpstat -o lists no jobs for the queue, so the PDF is complete before it is read.
            for (int i = 0; i < 600 && file == null; i++)
            {
                Thread.Sleep(100);
                if (Directory.Exists(folder) && Run("lpstat", "-o " + Queue).Trim() == "0:")
                    file = Directory.GetFiles(folder, "*.pdf").FirstOrDefault(f => !before.Contains(f) && (Path.GetFileName(f).StartsWith(title) || Path.GetFileName(f).StartsWith("Untitled")));
            }
            Assert.True(file != null, "no output from the queue for " + title);
            // The PNGs go to the temp folder under the title, so the pattern below finds only this
            // job's pages.
            string prefix = Path.Combine(Path.GetTempPath(), title);
            // pdftoppm renders each page at 20 dpi, so an A4 page becomes about 165 x 234 pixels
            // (595 / 72 x 20 and 842 / 72 x 20), and it writes one PNG per page named after the
            // prefix.
            Assert.StartsWith("0:", Run("pdftoppm", "-r 20 -png \"" + file + "\" \"" + prefix + "\""));
            var pages = new List<Bitmap>();
            // Sorting the names as strings gives page order for the three pages at most that these
            // tests print.
            foreach (string png in Directory.GetFiles(Path.GetTempPath(), title + "*.png").OrderBy(f => f))
            {
                // The bitmap is built from a copy of the bytes rather than from the file, so the
                // PNG can be deleted right after.
                pages.Add(new Bitmap(new MemoryStream(File.ReadAllBytes(png))));
                File.Delete(png);
            }
            File.Delete(file);
            return pages;
        }

        /// <summary>
        /// The 1-based test page a printed page shows, from its colour near the lower left.
        /// </summary>
        private static int PageNumber(Bitmap page)
        {
            // Samples the point at one fifth of the width and four fifths of the height, outside
            // the regions where the tests look for a watermark or a demo mark.
            Color c = page.GetPixel(page.Width / 5, page.Height * 4 / 5);
            int best = 0;
            // Keeps the colour with the smallest summed channel difference, and the earlier one on
            // a tie. E.g. a sample of (0, 150, 10) is 395 from blue, 20 from green and 275 from
            // orange, so the page is 2.
            for (int i = 1; i < PageColours.Length; i++)
                if (Distance(c, PageColours[i]) < Distance(c, PageColours[best]))
                    best = i;
            return best + 1;
        }

        private static int Distance(Color a, Color b)
        {
            // Manhattan distance over R, G and B, from 0 for equal colours to 765 for black
            // against white.
            return Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B);
        }

        /// <summary>
        /// Whether something is drawn over the page colour inside the region (fractions of the page).
        /// </summary>
        private static bool HasMark(Bitmap page, float x0, float y0, float x1, float y1)
        {
            // The page's own colour, taken at the same point PageNumber uses, is the background;
            // any pixel in the region more than 60 away from it counts as a mark.
            Color background = page.GetPixel(page.Width / 5, page.Height * 4 / 5);
            // Region bounds are fractions of the bitmap size, with the start truncated and the end
            // exclusive, so 0.05 to 0.2 on a 234-pixel height covers rows 11 to 46.
            for (int y = (int)(page.Height * y0); y < page.Height * y1; y++)
                for (int x = (int)(page.Width * x0); x < page.Width * x1; x++)
                    if (Distance(page.GetPixel(x, y), background) > 60)
                        return true;
            return false;
        }

        /// <summary>
        /// Share of a row at 40 % of the height (above the demo mark) not left paper white.
        /// </summary>
        private static double DrawnWidth(Bitmap page)
        {
            int y = page.Height * 2 / 5, covered = 0;
            for (int x = 0; x < page.Width; x++)
                if (Distance(page.GetPixel(x, y), Color.White) > 60)
                    covered++;
            // A page printed over the whole sheet gives about 1.0, and one printed at half size
            // about 0.5.
            return covered / (double)page.Width;
        }

        /// <summary>
        /// Each call makes a fresh PdfPrint aimed at the CUPS queue; the title becomes the job name
        /// that PrintAndRead searches for.
        /// </summary>
        private static PdfPrint NewPrint(bool usePrintDocument, string title)
        {
            return new PdfPrint { PrinterName = Queue, UsePrintDocument = usePrintDocument, DocumentName = title };
        }

        /// <summary>
        /// Pages "3,1" must come out in the given order, not sorted, both on paper and in the
        /// DocumentPrintPageBegin events, for raw and PrintDocument printing.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RangePrintsThosePagesInThatOrder(bool usePrintDocument)
        {
            if (!CupsReady())
                return;
            using (PdfPrintDocument document = ColourPages(3))
            {
                var begun = new List<int>();
                List<Bitmap> pages = PrintAndRead(title =>
                {
                    PdfPrint print = NewPrint(usePrintDocument, title);
                    print.Pages = "3,1";
                    // Records each printed page's 1-based number in the PDF, in the order the
                    // events arrive.
                    print.DocumentPrintPageBegin += (s, e) => begun.Add(e.PageNumber);
                    Assert.Equal(PdfPrint.Status.OK, print.Print(document));
                });
                Assert.Equal(new[] { 3, 1 }, pages.Select(PageNumber));
                Assert.Equal(new[] { 3, 1 }, begun);
                // Without a watermark the top left stays plain.
                Assert.False(HasMark(pages[0], 0.05f, 0.05f, 0.4f, 0.2f));
            }
        }

        /// <summary>
        /// The two range types run as separate jobs; each PrintAndRead waits until the queue is
        /// empty, so the second job's file cannot be mistaken for the first.
        /// </summary>
        [Fact]
        public void JustEvenAndJustOddFilterThePages()
        {
            if (!CupsReady())
                return;
            using (PdfPrintDocument document = ColourPages(3))
            {
                foreach (var expected in new[] { Tuple.Create(PdfPrint.RangeTypes.JustEven, new[] { 2 }), Tuple.Create(PdfPrint.RangeTypes.JustOdd, new[] { 1, 3 }) })
                {
                    List<Bitmap> pages = PrintAndRead(title =>
                    {
                        PdfPrint print = NewPrint(false, title);
                        // RangeType alone, with no Pages string, filters the whole three-page
                        // document: even leaves page 2, and odd leaves pages 1 and 3.
                        print.RangeType = expected.Item1;
                        print.Print(document);
                    });
                    Assert.Equal(expected.Item2, pages.Select(PageNumber));
                }
            }
        }

        /// <summary>
        /// The same one-page document is printed twice. CustomScale = 50 is set both times but is
        /// expected to matter only with ScaleTypes.CustomScale, where the drawn row should be about
        /// half the sheet width instead of nearly all of it.
        /// </summary>
        [Fact]
        public void CustomScaleDrawsSmallerThanFitToMargins()
        {
            if (!CupsReady())
                return;
            using (PdfPrintDocument document = ColourPages(1))
            {
                var widths = new List<double>();
                foreach (PdfPrint.ScaleTypes scale in new[] { PdfPrint.ScaleTypes.FitToMargins, PdfPrint.ScaleTypes.CustomScale })
                {
                    Bitmap page = PrintAndRead(title =>
                    {
                        PdfPrint print = NewPrint(false, title);
                        print.Scale = scale;
                        print.CustomScale = 50;
                        print.Print(document);
                    }).Single();
                    widths.Add(DrawnWidth(page));
                }
                Assert.InRange(widths[0], 0.95, 1.0);
                Assert.InRange(widths[1], 0.45, 0.55);
            }
        }

        /// <summary>
        /// Two entries that name the same file form one print job and so one output PDF: page 2,
        /// then pages 3 and 1, with one SingleDocumentPrintBegin per entry.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TwoDocumentsPrintAsOneJob(bool usePrintDocument)
        {
            if (!CupsReady())
                return;
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, ColourPdf(3));
                int documentsBegun = 0;
                var pageNumbers = new List<int>();
                List<Bitmap> pages = PrintAndRead(title =>
                {
                    PdfPrint print = NewPrint(usePrintDocument, title);
                    print.SingleDocumentPrintBegin += (s, e) => documentsBegun++;
                    // CurrentDocumentOriginalPageNumber is the page number within the entry's own
                    // file, so the list reads 2, 3, 1 across both entries.
                    print.MultiDocumentPrintPageBegin += (s, e) => pageNumbers.Add(e.EventInfo.CurrentDocumentOriginalPageNumber);
                    var settings = new MultiPdfDocumentPrintSettings { JobName = title };
                    settings.DocumentList.Add(new SinglePdfDocumentPrintSettings(file) { Pages = "2" });
                    settings.DocumentList.Add(new SinglePdfDocumentPrintSettings(file) { Pages = "3,1" });
                    Assert.Equal(PdfPrint.Status.OK, print.Print(settings));
                });
                Assert.Equal(new[] { 2, 3, 1 }, pages.Select(PageNumber));
                Assert.Equal(new[] { 2, 3, 1 }, pageNumbers);
                Assert.Equal(2, documentsBegun);
            }
            finally
            {
                // The temporary file is deleted even when printing or an assertion fails.
                File.Delete(file);
            }
        }

        /// <summary>
        /// An entry with no pages to print (page 1, even pages only) is passed over; the documents
        /// after it are printed, and each document's end event counts its own pages.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EntryWithoutPagesIsPassedOver(bool usePrintDocument)
        {
            if (!CupsReady())
                return;
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, ColourPdf(3));
                var printedPages = new List<int>();
                List<Bitmap> pages = PrintAndRead(title =>
                {
                    PdfPrint print = NewPrint(usePrintDocument, title);
                    print.SingleDocumentPrintEnd += (s, e) => printedPages.Add(e.PrintedPages);
                    var settings = new MultiPdfDocumentPrintSettings { JobName = title };
                    settings.DocumentList.Add(new SinglePdfDocumentPrintSettings(file) { Pages = "1" });
                    // Page 1 filtered to even pages leaves nothing, so this entry is the one
                    // passed over.
                    settings.DocumentList.Add(new SinglePdfDocumentPrintSettings(file) { Pages = "1", RangeType = PdfPrint.RangeTypes.JustEven });
                    settings.DocumentList.Add(new SinglePdfDocumentPrintSettings(file) { Pages = "2,3" });
                    Assert.Equal(PdfPrint.Status.OK, print.Print(settings));
                });
                Assert.Equal(new[] { 1, 2, 3 }, pages.Select(PageNumber));
                // Only two end events are expected, one per printed entry, with one and two pages;
                // the passed-over entry raises none.
                Assert.Equal(new[] { 1, 2 }, printedPages);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Setting Landscape in PageSettingsQuery for every page must make each output sheet
        /// landscape, in both engines.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LandscapeFromPageSettingsQueryGivesLandscapeSheets(bool usePrintDocument)
        {
            if (!CupsReady())
                return;
            using (PdfPrintDocument document = ColourPages(2))
            {
                List<Bitmap> pages = PrintAndRead(title =>
                {
                    PdfPrint print = NewPrint(usePrintDocument, title);
                    print.PageSettingsQuery += (s, e) => e.QueryPageSettingsEventArgs.PageSettings.Landscape = true;
                    print.Print(document);
                });
                Assert.Equal(2, pages.Count);
                // A 595 x 842 page fitted to an 842 x 595 sheet is scaled by 595 / 842, about
                // 0.71, so it is about 420 of 842 points wide, roughly half the row.
                foreach (Bitmap page in pages)
                {
                    Assert.True(page.Width > page.Height, "landscape sheet");
                    // The portrait page fits the sheet's height, in its middle.
                    Assert.InRange(DrawnWidth(page), 0.4, 0.6);
                }
            }
        }

        /// <summary>
        /// An invalid licence key leaves the printer in demo mode; the watermark must then appear
        /// in the top left region and the demo mark in a band across the middle.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WatermarkAndDemoMarkArePrintedUnlicensed(bool usePrintDocument)
        {
            if (!CupsReady())
                return;
            using (PdfPrintDocument document = ColourPages(1))
            {
                // Assigned inside the print action so that IsDemo can be checked after
                // PrintAndRead returns.
                PdfPrint print = null;
                Bitmap page = PrintAndRead(title =>
                {
                    print = NewPrint(usePrintDocument, title);
                    Assert.False(print.SetLicenseInfo("Demo Company", "not a key"));
                    // Black text at relative position 10, 10; the test expects it inside the
                    // region 5 to 40 % across and 5 to 20 % down.
                    print.Watermark = new PdfWatermark { Text = "WATERMARK", TextColor = Color.Black, UseRelativeCoordinates = true, X = 10, Y = 10 };
                    print.Print(document);
                }).Single();
                Assert.True(print.IsDemo);
                Assert.True(HasMark(page, 0.05f, 0.05f, 0.4f, 0.2f), "watermark");
                // The demo text starts at 45 % of the printable area.
                Assert.True(HasMark(page, 0.45f, 0.45f, 0.8f, 0.5f), "demo mark");
            }
        }

        /// <summary>
        /// In a WinForms application, after a modal dialog (as the viewer's print dialog) has
        /// closed, an unlicensed job first shows the demo notice; here the job then fails on an
        /// unknown printer.
        /// </summary>
        [Fact]
        public void DemoNoticeShowsInAWindowsApplication()
        {
            // Needs no CUPS queue: the job goes to an unknown printer and only its exception is
            // kept.
            bool noticeShown = false;
            Exception error = null;
            using (PdfPrintDocument document = ColourPages(1))
            using (Form main = new Form())
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                // Every 200 ms, closes any open TimeOutMessageBox and records that one was shown.
                // The ticks run inside the notice's own modal loop, because Print is called from
                // within the Shown handler.
                timer.Tick += (s, e) =>
                {
                    foreach (TimeOutMessageBox notice in Application.OpenForms.OfType<TimeOutMessageBox>().ToList())
                    {
                        noticeShown = true;
                        notice.Close();
                    }
                };
                main.Shown += (s, e) =>
                {
                    using (Form dialog = new Form())
                    {
                        // The dialog closes itself as soon as it is shown, so ShowDialog returns
                        // at once with the modal-dialog condition met before printing.
                        dialog.Shown += (s2, e2) => dialog.Close();
                        dialog.ShowDialog(main);
                    }
                    timer.Start();
                    PdfPrint print = NewPrint(false, "notice");
                    print.PrinterName = "NoSuchPrinter";
                    // Record.Exception catches the throw from the unknown printer, so main.Close
                    // still runs and Application.Run returns.
                    error = Record.Exception(() => print.Print(document));
                    main.Close();
                };
                // Runs the message loop on the test thread; everything above happens from main's
                // Shown event.
                Application.Run(main);
            }
            Assert.True(noticeShown);
            Assert.NotNull(error);
        }

        /// <summary>
        /// The unknown printer must be refused with an exception whose message carries the
        /// OpenPrinter error code; no queue is needed.
        /// </summary>
        [Fact]
        public void UnknownPrinterIsRefused()
        {
            using (PdfPrintDocument document = ColourPages(1))
            {
                PdfPrint print = NewPrint(false, "none");
                print.PrinterName = "NoSuchPrinter";
                Exception error = Assert.ThrowsAny<Exception>(() => print.Print(document));
                Assert.Contains("OpenPrinter failed, error = 1801", error.Message);
            }
        }
    }
}
