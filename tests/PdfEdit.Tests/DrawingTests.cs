/*
 * Writes PDFs into a temporary folder that belongs to one test-class instance and inspects them
 * with poppler's command-line tools through Tool.Run. Tests cover running CreateInvoice as a
 * separate mono process, the Carlito font resolver, text wrapping across scripts, and images drawn
 * at their pixel size. Dispose clears the global font resolver that one test sets and deletes the
 * folder. xUnit creates and disposes a new instance for each test, so every test starts with an
 * empty folder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using CreateInvoice;
using PdfEdit.Drawing;
using PdfEdit.Drawing.Layout;
using PdfEdit.Fonts;
using PdfEdit.Pdf;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// Drawing, fonts and images, and the invoice program (001). Output is read back with
    /// poppler's pdfinfo, pdffonts, pdftotext and pdfimages.
    /// </summary>
    public class DrawingTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits without hyphens, so separate instances and runs
        /// never share a folder.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "drawing-tests-" + Guid.NewGuid().ToString("N"));

        public DrawingTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // FontResolver is static, so resetting it keeps the Carlito resolver installed by one
            // test from changing font lookup in later tests in the same process.
            GlobalFontSettings.FontResolver = null;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Fails the test on any nonzero exit code and returns standard output only; the error text
        /// is dropped.
        /// </summary>
        static string Run(string tool, string arguments)
        {
            string output, errors;
            Assert.Equal(0, Tool.Run(tool, arguments, out output, out errors));
            return output;
        }

        [Fact]
        public void InvoiceHasOnePageTheFourCarlitoFacesAndTheCompanyFromTheIni()
        {
            string output = Path.Combine(_dir, "invoice.pdf");
            // The ini goes in the temp folder, which the last argument of Tool.Run makes the
            // working directory. Its non-ASCII company name must come back out of pdftotext.
            File.WriteAllText(Path.Combine(_dir, "pdfeditdemo.ini"), "COMPANY=Ünïcode Trading Ltd\n");
            // Run as the README says: mono CreateInvoice.exe <output>, in the folder of the ini.
            string printed, errors;
            // Both paths are quoted so spaces in the temp or build folder don't split the
            // arguments.
            int exitCode = Tool.Run("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CreateInvoice.exe") + "\" \"" + output + "\"", out printed, out errors, _dir);
            // The program's error output becomes the failure message.
            Assert.True(exitCode == 0, errors);

            // The pattern requires the count followed directly by a newline, so a value such as 12
            // does not match.
            Assert.Matches(@"Pages:\s+1\n", Run("pdfinfo", output));
            var fonts = Run("pdffonts", output).Split('\n').Where(l => l.StartsWith("Carlito")).ToList();
            // The first space-separated field of each row is the font name. Ordinal sorting makes
            // the comparison independent of the order in which pdffonts lists them.
            Assert.Equal(new[] { "Carlito", "Carlito-Bold", "Carlito-BoldItalic", "Carlito-Italic" }, fonts.Select(l => l.Split(' ')[0]).OrderBy(n => n, StringComparer.Ordinal));
            // The spacing copies pdffonts' columns: type CID TrueType, encoding Identity-H, and
            // embedded yes.
            Assert.All(fonts, l => Assert.Contains("CID TrueType      Identity-H       yes", l));
            Assert.Contains("Ünïcode Trading Ltd", Run("pdftotext", "\"" + output + "\" -"));
        }

        [Fact]
        public void CarlitoResolverTakesCarlitoNamesAndPassesOtherFamiliesToThePlatform()
        {
            var resolver = new CarlitoFontResolver();
            // Matching ignores case and spaces: "CARLITO ITALIC" gives CarlitoItalic, and resolved
            // face names have no spaces.
            Assert.Equal("CarlitoBoldItalic", resolver.ResolveTypeface("Carlito Bold Italic", false, false).FaceName);
            Assert.Equal("CarlitoItalic", resolver.ResolveTypeface("CARLITO ITALIC", false, false).FaceName);
            // Another "carlito " name gets the regular face; the style flags are not consulted.
            Assert.Equal("CarlitoRegular", resolver.ResolveTypeface("Carlito Black", true, true).FaceName);
            // GetFont takes face names, so a family name such as "Carlito Bold" is refused.
            Assert.Throws<ArgumentException>(() => resolver.GetFont("Carlito Bold"));

            // A bare "Carlito" and an absent family go to installed fonts, and XFont reads them
            // from the file rather than from the Carlito resolver.
            GlobalFontSettings.FontResolver = resolver;
            // The platform's answer uses a hyphenated face name, unlike the resolver's own faces.
            Assert.Equal("Carlito-Bold", resolver.ResolveTypeface("Carlito", true, false).FaceName);
            var verdana = new XFont("Verdana", 7, XFontStyle.Regular);
            // A positive width shows that a real font was found for Verdana while the Carlito
            // resolver was installed.
            Assert.True(verdana.MeasureWidth("Signed by") > 0);
        }

        [Fact]
        public void TextFormatterKeepsLineBreaksAndWrapsWordsInAnyScript()
        {
            var document = new PdfDocument();
            PdfPage page = document.AddPage();
            var font = new XFont("DejaVu Sans", 10);
            // The explicit newline must start a second line, and the mixed Greek and Latin
            // paragraph is too wide for a 150-point box, so it has to wrap.
            string text = "Первая строка\nΚαλημέρα κόσμε, this line is long enough to wrap inside the box";
            using (XGraphics gfx = XGraphics.FromPdfPage(page))
                new XTextFormatter(gfx).DrawString(text, font, XBrushes.Black, new XRect(50, 50, 150, 200), XStringFormats.TopLeft);
            string output = Path.Combine(_dir, "text.pdf");
            document.Save(output);

            // -layout keeps visual line order; lines are trimmed and blank ones dropped.
            var lines = Run("pdftotext", "-layout \"" + output + "\" -").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            Assert.Equal("Первая строка", lines[0]);
            // Skip(1) and Take(Count - 2) leave out the first and the last extracted line, so only
            // the wrapped lines are rejoined with spaces.
            Assert.Equal("Καλημέρα κόσμε, this line is long enough to wrap inside the box", string.Join(" ", lines.Skip(1).Take(lines.Count - 2)));
            // At least four lines means the first line, at least two wrapped lines and the final
            // line left out above.
            Assert.True(lines.Count >= 4);
            // WrapLines must never produce a line wider than the 150 points it was given.
            Assert.All(XTextFormatter.WrapLines(text, font, 150), l => Assert.True(font.MeasureWidth(l) <= 150));
        }

        [Fact]
        public void ImagesDrawnAtTheirPixelSizeKeepTheirPixelsAndAlpha()
        {
            var document = new PdfDocument();
            PdfPage page = document.AddPage();
            using (var png = new Bitmap(40, 20, PixelFormat.Format32bppArgb))
            using (var jpegSource = new Bitmap(30, 10))
            using (var ms = new MemoryStream())
            {
                // One half-transparent pixel gives the bitmap alpha that has to survive as a soft
                // mask.
                png.SetPixel(1, 1, Color.FromArgb(128, 255, 0, 0));
                // Saving to JPEG and reloading from the stream gives an image whose source format
                // is JPEG.
                jpegSource.Save(ms, ImageFormat.Jpeg);
                using (Image jpeg = Image.FromStream(ms))
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                {
                    XImage pngImage = png, jpegImage = jpeg;
                    // Width and height equal the pixel counts in points, so each pixel covers one
                    // point, which is 72 pixels per inch.
                    gfx.DrawImage(pngImage, 10, 10, pngImage.PixelWidth, pngImage.PixelHeight);
                    gfx.DrawImage(jpegImage, 10, 100, jpegImage.PixelWidth, jpegImage.PixelHeight);
                }
            }
            string output = Path.Combine(_dir, "image.pdf");
            document.Save(output);

            // pdfimages -list: page num type width height color comp bpc enc interp object ID x-ppi y-ppi ...
            var rows = Run("pdfimages", "-list \"" + output + "\"").Split('\n').Skip(2).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
            // Fields 2, 3, 4, 5 and 8 are type, width, height, colour and encoding. The ARGB
            // bitmap must become an RGB image plus a gray smask of the same size, and the JPEG
            // must keep its jpeg encoding.
            Assert.Equal(new[] { "image 40 20 rgb image", "smask 40 20 gray image", "image 30 10 rgb jpeg" },
                rows.Select(r => string.Join(" ", r[2], r[3], r[4], r[5], r[8])));
            // Field 12 is the x-ppi, 72 because of the one-point-per-pixel sizing.
            Assert.All(rows, r => Assert.Equal("72", r[12]));
        }
    }
}
