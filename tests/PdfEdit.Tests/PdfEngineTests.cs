/*
 * Exercises the PdfPrintingNet binding on PDFs whose objects are written out by hand, checking
 * rendered pixels, character and link rectangles, images, bookmarks, thread use and password
 * handling. SamplePdf gives the shared two-page test file, and GrayImageKeepsItsGrayLevels and
 * ReadsTrailerAndObjectsOfAnUpdatedFile build their own with MakePdf. Rectangles from the binding
 * are in 96-dpi pixels measured from the top left of the page. So each expected value is a PDF
 * point position, which counts up from the bottom, flipped against the 300 pt page height and
 * multiplied by K. For example, the link's top edge at 280 pt becomes (300 - 280) * K = 20K.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using PdfEdit.Pdf.Advanced;
using PdfEdit.Pdf.IO;
using PdfPrintingNet;
using PdfPrintingNet.PdfEdit.Pdf.IO;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// The PDF engine binding (PdfPrintDocument, PdfPage) on small PDFs written here.
    /// </summary>
    public class PdfEngineTests
    {
        /// <summary>
        /// Points to 96-dpi pixels: 72 pt are 96 px, so 150 pt becomes 200 px.
        /// </summary>
        private const float K = 96f / 72f;

        /// <summary>
        /// Writes a PDF whose objects are the given bodies (object 1 first, the catalog), with xref.
        /// </summary>
        internal static byte[] MakePdf(params string[] objects)
        {
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                // The offset is taken before the "n 0 obj" header, because xref rows must point at
                // the header itself.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // /Size and the subsection count both include the free entry for object 0, so n
            // objects give n + 1 rows.
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // Code page 28591 is ISO-8859-1, which maps each char to one byte. This keeps the
            // character offsets equal to byte offsets and keeps raw image bytes such as \xFF as
            // single bytes.
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }

        private static string Stream(string dictionary, string data)
        {
            // /Length counts the data's chars, which equal its bytes under MakePdf's Latin-1
            // encoding. The newline before endstream is not counted.
            return "<< " + dictionary + " /Length " + data.Length + " >>\nstream\n" + data + "\nendstream";
        }

        /// <summary>
        /// Two 300x300 pt pages. Page 1: a black square (50..100), "Hello" and a URL in Helvetica,
        /// a 4x3 red image at (200,50) 80x40, a link to page 2 over (200,200)-(280,280).
        /// Outline: Chapter 1 (page 1) with Section 1.1 (page 2), Chapter 2 (page 2).
        /// </summary>
        internal static byte[] SamplePdf()
        {
            // "re f" fills a 50 pt square whose corner is at (50,50). The cm matrix stretches the
            // unit-square image to 80 by 40 pt with its corner at (200,50), so it spans x 200..280
            // and y 50..90.
            string content = "0 0 0 rg 50 50 50 50 re f BT /F1 24 Tf 50 250 Td (Hello) Tj ET BT /F1 10 Tf 50 150 Td (see http://example.com/x) Tj ET q 80 0 0 40 200 50 cm /Im1 Do Q";
            // Three bytes per pixel, repeated for the 12 pixels of the 4x3 image.
            string red = string.Concat(Enumerable.Repeat("\xFF\x00\x00", 12));
            // The nth string becomes object n, so every "k 0 R" reference below means the kth
            // string; for example, /Outlines 8 0 R is the outline root.
            return MakePdf(
                "<< /Type /Catalog /Pages 2 0 R /Outlines 8 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] /Contents 5 0 R /Resources << /Font << /F1 6 0 R >> /XObject << /Im1 7 0 R >> >> /Annots [12 0 R] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] /Contents 13 0 R /Resources << /Font << /F1 6 0 R >> >> >>",
                Stream("", content),
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                Stream("/Type /XObject /Subtype /Image /Width 4 /Height 3 /ColorSpace /DeviceRGB /BitsPerComponent 8", red),
                "<< /Type /Outlines /First 9 0 R /Last 11 0 R /Count 3 >>",
                "<< /Title (Chapter 1) /Parent 8 0 R /Next 11 0 R /First 10 0 R /Last 10 0 R /Count 1 /Dest [3 0 R /Fit] >>",
                "<< /Title (Section 1.1) /Parent 9 0 R /Dest [4 0 R /Fit] >>",
                "<< /Title (Chapter 2) /Parent 8 0 R /Prev 9 0 R /A << /S /GoTo /D [4 0 R /Fit] >> >>",
                "<< /Type /Annot /Subtype /Link /Rect [200 200 280 280] /Border [0 0 0] /Dest [4 0 R /Fit] >>",
                Stream("", "BT /F1 24 Tf 50 250 Td (Second) Tj ET"));
        }

        private static void AssertNear(RectangleF expected, RectangleF actual)
        {
            // The 0.01 tolerance absorbs float rounding from multiplying by K.
            Assert.True(Math.Abs(expected.X - actual.X) < 0.01 && Math.Abs(expected.Y - actual.Y) < 0.01
                && Math.Abs(expected.Width - actual.Width) < 0.01 && Math.Abs(expected.Height - actual.Height) < 0.01, expected + " != " + actual);
        }

        private static PdfPrintDocument Load(byte[] pdf, string password = null)
        {
            return PdfPrintDocument.Load(pdf, password, true, true, false, false, false);
        }

        [Fact]
        public void RendersDrawnContentWhereDrawn()
        {
            using (PdfPrintDocument doc = Load(SamplePdf()))
            using (Bitmap bmp = new Bitmap(300, 300, PixelFormat.Format32bppArgb))
            {
                // As the viewer: straight into a bitmap, 1 pixel per point.
                doc.RenderToBitmap(1, bmp, PdfRenderFlags.Annotations, 0);
                // The square spans x 50..100 and, from the top, y 200..250, so (75,225) is its
                // centre. The image spans x 200..280 and y 210..250, which contains (240,230).
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(75, 225).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(20, 20).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(240, 230).ToArgb());
                // Turned a quarter clockwise the square moves to the top left.
                doc.RenderToBitmap(1, bmp, PdfRenderFlags.None, 90);
                // After a quarter turn clockwise, new pixel (x,y) shows old pixel (y, 300-x). So
                // (75,75) shows the square's centre (75,225), and (75,225) shows (225,225) inside
                // the image.
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(75, 75).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(75, 225).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(250, 250).ToArgb());

                // As the printer: into a Graphics, at a place and size of its own.
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Blue);
                    // The page is fitted into the 150-pixel rectangle at half scale, so the
                    // square's centre (75,225) lands at (37,112) within it.
                    doc.Render(1, g, 48, 48, new Rectangle(100, 100, 150, 150), PdfRenderFlags.ForPrinting | PdfRenderFlags.Annotations, PdfRotation.Rotate0);
                }
                // A pixel outside the target rectangle keeps the blue clear colour, which shows
                // that nothing was drawn beyond it.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(100 + 37, 100 + 112).ToArgb());
                // Inside the rectangle but away from any content, the page's white background has
                // replaced the blue.
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(100 + 10, 100 + 10).ToArgb());
            }
        }

        [Fact]
        public void ReadsCharactersWithTheirRectangles()
        {
            using (PdfPrintDocument doc = Load(SamplePdf()))
            {
                PdfPage page = doc.Pages[0];
                Assert.Equal(2, doc.Pages.Count);
                // The size at 72 DPI equals the MediaBox in points.
                Assert.Equal(new SizeF(300, 300), page.OriginalSizeFor72DPI);
                List<CharacterWithRectangle> chars = page.CharactersWithRectangle;
                string text = new string(chars.Select(c => c.Character).ToArray());
                Assert.StartsWith("Hello", text);
                Assert.Contains("http://example.com/x", text);
                RectangleF h = chars[0].Rectangle;
                // The H starts at the Td position x = 50 pt, allowing up to 4 px for the glyph's
                // side bearing.
                Assert.InRange(h.X, 50 * K, 50 * K + 4);
                // Baseline at y=250 pt: the H stands on it, about 17 pt (cap height of 24 pt text) tall.
                Assert.InRange(h.Bottom, (300 - 250) * K - 2, (300 - 250) * K + 2);
                Assert.InRange(h.Height, 14 * K, 20 * K);
                Assert.Same(page, chars[0].Page);
                Assert.False(chars[0].IsEmpty);
                // The viewer finds characters again by reference.
                Assert.Same(chars, page.CharactersWithRectangle);
                // The list is cached: the same instance comes back, and its items can be looked up
                // again with IndexOf.
                Assert.Equal(4, page.CharactersWithRectangle.IndexOf(chars[4]));
                page.Dispose();
                // After the page is disposed, it still returns the same character objects, so
                // references held by a caller stay usable.
                Assert.Same(chars[1], page.CharactersWithRectangle[1]);
                Assert.StartsWith("Second", new string(doc.Pages[1].CharactersWithRectangle.Select(c => c.Character).ToArray()));
                // DocumentFonts holds the BaseFont name of the font resource.
                Assert.Contains("Helvetica", doc.DocumentFonts);
            }
        }

        [Fact]
        public void ReadsLinkDestinationAndWebLinkUrl()
        {
            using (PdfPrintDocument doc = Load(SamplePdf()))
            {
                PdfPageLink link = Assert.Single(doc.Pages[0].LinkElements);
                Assert.Equal(DestinationType.ScrollToPage, link.Destination.Type);
                // PageNumber counts from 1, so the destination's second page object (4 0 R) gives
                // 2.
                Assert.Equal(2, link.Destination.PageNumber);
                // The annotation's /Rect [200 200 280 280] flips to top 300 - 280 = 20, giving an
                // 80 by 80 pt box.
                AssertNear(new RectangleF(200 * K, 20 * K, 80 * K, 80 * K), link.Rectangle);
                Assert.Empty(doc.Pages[1].LinkElements);

                PdfWebLink web = Assert.IsType<PdfWebLink>(Assert.Single(doc.Pages[0].WebLinkElements));
                // The page has no URI annotation, so this web link must come from the URL found in
                // the page text.
                Assert.Equal("http://example.com/x", web.Url);
                RectangleF r = web.Rectangles.First();
                // The link's bottom sits near the text baseline at 150 pt, within 2 px above or 4
                // px below it.
                Assert.InRange(r.Bottom, (300 - 150) * K - 2, (300 - 150) * K + 4);
            }
        }

        [Fact]
        public void ExtractsEmbeddedImageWithItsSize()
        {
            using (PdfPrintDocument doc = Load(SamplePdf()))
            {
                PdfImageObject image = Assert.Single(doc.Pages[0].ImageElements);
                // (3,2) is the last pixel of the 4x3 image.
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)image.Image).GetPixel(3, 2).ToArgb());
                // The image spans y 50..90 pt, so its top flips to 300 - 90 = 210.
                AssertNear(new RectangleF(200 * K, 210 * K, 80 * K, 40 * K), image.Rectangle);
                // ExtractImage returns a separate bitmap at the image's own 4x3 size, not its
                // 80x40 drawn size, and it is disposed here.
                using (Bitmap copy = (Bitmap)image.ExtractImage())
                {
                    Assert.Equal(new Size(4, 3), copy.Size);
                    Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(1, 1).ToArgb());
                }
                Assert.Empty(doc.Pages[1].ImageElements);
            }
        }

        [Fact]
        public void GrayImageKeepsItsGrayLevels()
        {
            // This file has one page and a 2x1 image with 8 bits per pixel in DeviceGray.
            byte[] pdf = MakePdf("<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] /Contents 4 0 R /Resources << /XObject << /Im1 5 0 R >> >> >>",
                Stream("", "q 80 0 0 40 200 50 cm /Im1 Do Q"),
                Stream("/Type /XObject /Subtype /Image /Width 2 /Height 1 /ColorSpace /DeviceGray /BitsPerComponent 8", "\x40\xC0"));
            using (PdfPrintDocument doc = Load(pdf))
            {
                Bitmap image = (Bitmap)Assert.Single(doc.Pages[0].ImageElements).Image;
                // Each gray byte becomes a colour with equal red, green and blue.
                Assert.Equal(Color.FromArgb(0x40, 0x40, 0x40).ToArgb(), image.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0xC0, 0xC0, 0xC0).ToArgb(), image.GetPixel(1, 0).ToArgb());
            }
        }

        [Fact]
        public void ReadsTrailerAndObjectsOfAnUpdatedFile()
        {
            // An incremental update redefines object 2 and ends with a trailer whose /Info is inline.
            byte[] pdf = MakePdf("<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [] /Count 0 >>");
            // The update is appended straight after the first file, so it starts at byte
            // pdf.Length.
            string update = "2 0 obj\n<< /Type /Pages /Kids [] /Count 0 >>\nendobj\ntrailer\n<< /Size 3 /Info << /Title (T) /Author (A) >> /Root 1 0 R >>\n";
            List<PdfToken> tokens = PdfEditIOHelper.GetAllTokens(new Lexer(pdf.Concat(Encoding.ASCII.GetBytes(update)).ToArray()));
            // The later definition of object 2 replaces the first one, so its offset is where the
            // update begins.
            Assert.Equal(pdf.Length, PdfEditIOHelper.GetIndirectObjects(tokens)[new PdfEdit.Pdf.PdfObjectID(2, 0)]);

            PdfTrailer trailer = new PdfTrailer(new PdfEdit.Pdf.PdfDocument());
            // The trailer that is read is the one whose /Info dictionary is written inline, and
            // its values can be read without resolving a reference.
            PdfEditIOHelper.ReadTrailerDictionary(tokens, trailer);
            Assert.Equal("T", trailer.Elements.GetDictionary("/Info").Elements.GetString("/Title"));
            Assert.Equal(new PdfEdit.Pdf.PdfObjectID(1, 0), ((PdfReference)trailer.Elements["/Root"]).ObjectID);
        }

        [Fact]
        public void ReadsBookmarksAsTree()
        {
            using (PdfPrintDocument doc = Load(SamplePdf()))
            {
                PdfBookmarkCollection bookmarks = doc.Bookmarks;
                Assert.Equal(new[] { "Chapter 1", "Chapter 2" }, bookmarks.Select(b => b.Title));
                // Chapter 1's /Dest names the first page object, which is page 1 when counting
                // from 1.
                Assert.Equal(1, bookmarks[0].PageNumber);
                // Chapter 2 leads to its page through a GoTo action rather than a destination.
                Assert.Equal(2, bookmarks[1].PageNumber);
                PdfBookmark section = Assert.Single(bookmarks[0].Children);
                Assert.Equal("Section 1.1", section.Title);
                Assert.Equal(2, section.PageNumber);
                Assert.Empty(section.Children);
                Assert.Empty(bookmarks[1].Children);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task ServesSeveralThreadsAtOnce()
        {
            // As the viewer: worker threads render pages while another reads the page text.
            using (PdfPrintDocument doc = Load(SamplePdf()))
            {
                // Eight tasks each run ten rounds, so that rendering and text reading overlap on
                // the shared document.
                var tasks = Enumerable.Range(0, 8).Select(i => System.Threading.Tasks.Task.Run(() =>
                {
                    for (int n = 0; n < 10; n++)
                    {
                        using (Bitmap bmp = new Bitmap(150, 150, PixelFormat.Format32bppArgb))
                        {
                            // (i + n) % 2 switches between pages 1 and 2 from round to round.
                            doc.RenderToBitmap(1 + (i + n) % 2, bmp, PdfRenderFlags.Annotations, 0);
                            if ((i + n) % 2 == 0)
                                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(37, 112).ToArgb());
                        }
                        // Each round also loads and reads a separate document while other tasks
                        // are rendering.
                        using (PdfPrintDocument other = Load(SamplePdf()))
                            Assert.Equal('H', other.Pages[0].CharactersWithRectangle[0].Character);
                    }
                })).ToArray();
                await System.Threading.Tasks.Task.WhenAll(tasks);
            }
        }

        [Fact]
        public void OpensEncryptedFileOnlyWithItsPassword()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdfengine-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string plain = Path.Combine(dir, "plain.pdf"), locked = Path.Combine(dir, "locked.pdf");
                File.WriteAllBytes(plain, SamplePdf());
                string output, errors;
                // qpdf takes the user password first and the owner password second, uses 256-bit
                // keys, and forbids content extraction with --extract=n. Exit code 0 means the
                // encrypted file was written.
                Assert.Equal(0, Tool.Run("qpdf", "--encrypt secret owner 256 --extract=n -- \"" + plain + "\" \"" + locked + "\"", out output, out errors));

                // Loading without a password must fail with a message that mentions the password,
                // and a wrong password must fail too.
                PdfException refused = Assert.Throws<PdfException>(() => PdfPrintDocument.Load(locked, null, true, true, false, false, false));
                Assert.Contains("password", refused.Message);
                Assert.Throws<PdfException>(() => PdfPrintDocument.Load(locked, "wrong", true, true, false, false, false));

                using (PdfPrintDocument doc = PdfPrintDocument.Load(locked, "secret", true, true, false, false, false))
                {
                    Assert.Equal(locked, doc.FileName);
                    Assert.Equal(2, doc.Pages.Count);
                    Assert.StartsWith("Hello", new string(doc.Pages[0].CharactersWithRectangle.Select(c => c.Character).ToArray()));
                    // The no-extraction flag comes back both as DocumentPermissions and as the
                    // text in GetPermissionProperties, while printing stays allowed.
                    Assert.False(doc.DocumentPermissions.ExtractContent);
                    Assert.Equal("Not allowed", doc.GetPermissionProperties()["ExtractContent"]);
                    Assert.Equal("Allowed", doc.GetPermissionProperties()["Printing"]);
                }
                using (PdfPrintDocument doc = Load(SamplePdf()))
                    Assert.True(doc.DocumentPermissions.ExtractContent);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
