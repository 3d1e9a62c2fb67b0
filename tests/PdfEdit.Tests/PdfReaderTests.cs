/*
 * Builds a PDF 1.5 file by hand whose objects sit in a Flate-compressed object stream indexed by a
 * cross-reference stream. An incremental update is then appended with a classic xref table and a
 * /Prev link back to that stream, and the tests check that PdfReader follows the chain to the
 * updated page. The same bytes, with their startxref offsets damaged, test that reading recovers,
 * and short inputs test the refusals. The last test saves an imported page under a license key
 * that does not verify, and checks that the output carries the demo text with its Helvetica font.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfEdit.Drawing.Pdf;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// Reading compressed cross-reference data, damaged and non-PDF input; the demo mark of an
    /// unlicensed save.
    /// </summary>
    public class PdfReaderTests
    {
        /// <summary>
        /// ISO-8859-1 maps every char to one byte, so string lengths here are byte counts.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>
        /// Catalog, pages and page (width 321) in a Flate object stream, an xref stream, then an
        /// incremental update with a classic table that gives the page width 333.
        /// </summary>
        private static byte[] ObjectStreamPdf()
        {
            string[] objects = { "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1/MediaBox[0 0 321 400]>>", "<</Type/Page/Parent 2 0 R>>" };
            string header = "", body = "";
            for (int i = 0; i < objects.Length; i++)
            {
                // The header pairs each object number with its offset from the start of the body,
                // which /First points at. Object 1 is at 0, and object 2 is at the length of
                // object 1 plus its newline.
                header += (i + 1) + " " + body.Length + " ";
                body += objects[i] + "\n";
            }
            byte[] objStm = FlateEncoder.Encode(Latin1.GetBytes(header + body));

            MemoryStream file = new MemoryStream();
            Action<string> write = s => file.Write(Latin1.GetBytes(s), 0, s.Length);
            write("%PDF-1.5\n");
            // The offset of object 4 is needed for its type 1 row in the xref stream.
            int objStmOffset = (int)file.Length;
            write("4 0 obj\n<</Type/ObjStm/N 3/First " + header.Length + "/Filter/FlateDecode/Length " + objStm.Length + ">>stream\n");
            file.Write(objStm, 0, objStm.Length);
            write("\nendstream\nendobj\n");
            int xrefOffset = (int)file.Length;
            // With /W [1 2 1], each row is a type byte, a two-byte big-endian field and a one-byte
            // field. Row 0 is the free entry for object 0, so all its bytes are zero.
            List<byte> rows = new List<byte> { 0, 0, 0, 0 };
            for (int i = 0; i < 3; i++)
                rows.AddRange(new byte[] { 2, 0, 4, (byte)i });
            // Type 1 rows give the byte offset, high byte first, with generation 0. Object 4 is
            // the object stream, and object 5 in the next row is the xref stream itself.
            rows.AddRange(new byte[] { 1, (byte)(objStmOffset >> 8), (byte)objStmOffset, 0 });
            rows.AddRange(new byte[] { 1, (byte)(xrefOffset >> 8), (byte)xrefOffset, 0 });
            byte[] xref = FlateEncoder.Encode(rows.ToArray());
            // /Size 6 covers objects 0 to 5.
            write("5 0 obj\n<</Type/XRef/Size 6/W[1 2 1]/Root 1 0 R/Filter/FlateDecode/Length " + xref.Length + ">>stream\n");
            file.Write(xref, 0, xref.Length);
            write("\nendstream\nendobj\nstartxref\n" + xrefOffset + "\n%%EOF\n");

            int updateOffset = (int)file.Length;
            // The update redefines object 3 with its own MediaBox of width 333, replacing the copy
            // in the object stream, which has no MediaBox and would inherit 321 from its parent.
            write("3 0 obj\n<</Type/Page/Parent 2 0 R/MediaBox[0 0 333 400]>>\nendobj\n");
            int tableOffset = (int)file.Length;
            // The subsection "3 1" holds one row, for object 3. /Prev points back at the xref
            // stream so that the other objects can still be found.
            write("xref\n3 1\n" + updateOffset.ToString("0000000000") + " 00000 n \ntrailer\n<</Size 6/Root 1 0 R/Prev " + xrefOffset + ">>\nstartxref\n" + tableOffset + "\n%%EOF\n");
            return file.ToArray();
        }

        [Fact]
        public void ReadsObjectStreamsXRefStreamsAndIncrementalUpdates()
        {
            PdfDocument document = PdfReader.Open(new MemoryStream(ObjectStreamPdf()), PdfDocumentOpenMode.Modify);
            Assert.Equal(1, document.PageCount);
            // Width 333 proves that the update's object 3 won over the compressed one.
            Assert.Equal(333, document.Pages[0].Width);
            Assert.Equal(400, document.Pages[0].Height);
        }

        [Fact]
        public void DamagedCrossReferencesAreRebuiltAndNonPdfInputIsRefused()
        {
            byte[] damaged = ObjectStreamPdf();
            string text = Latin1.GetString(damaged);
            // "startxref" and its newline take 10 chars, so at + 11 is the offset's second digit.
            // That digit is overwritten with 9 in both the update's and the first section's
            // startxref.
            foreach (int at in new[] { text.LastIndexOf("startxref"), text.IndexOf("startxref") })
                damaged[at + 11] = (byte)'9';
            // Even with both offsets damaged, the updated width 333 must still come back.
            Assert.Equal(333, PdfReader.Open(new MemoryStream(damaged), PdfDocumentOpenMode.Modify).Pages[0].Width);

            // Input without a PDF header is refused with a "not a PDF" message.
            PdfReaderException ex = Assert.Throws<PdfReaderException>(() => PdfReader.Open(new MemoryStream(Latin1.GetBytes("just text")), PdfDocumentOpenMode.Modify));
            Assert.Contains("not a PDF", ex.Message);
            // A header with a page object but no catalog is refused, and the message names the
            // missing catalog.
            ex = Assert.Throws<PdfReaderException>(() => PdfReader.Open(new MemoryStream(Latin1.GetBytes("%PDF-1.4\n1 0 obj\n<</Type/Page>>\n")), PdfDocumentOpenMode.Modify));
            Assert.Contains("catalog", ex.Message);
        }

        [Fact]
        public void UnlicensedSaveCarriesTheDemoMark()
        {
            PdfDocument source = PdfReader.Open(new MemoryStream(ObjectStreamPdf()), PdfDocumentOpenMode.Modify);
            PdfDocument document = new PdfDocument();
            document.AddPage(source.Pages[0]);
            // The key does not verify, so the save below must add the demo mark.
            document.SetLicenseInfo("Demo Company", "not a key");
            MemoryStream saved = new MemoryStream();
            document.Save(saved);

            PdfPage page = PdfReader.Open(new MemoryStream(saved.ToArray()), PdfDocumentOpenMode.Modify).Pages[0];
            // After saving, /Contents is an array, so every content stream is resolved and their
            // bytes are joined before the search.
            string content = string.Concat(page.Elements.GetArray("/Contents").Elements.Select(c => Latin1.GetString(((PdfDictionary)DictionaryElements.Resolve(c)).Stream.Value)));
            Assert.Contains("(PdfEdit DEMO) Tj", content);
            PdfDictionary fonts = page.Elements.GetDictionary("/Resources").Elements.GetDictionary("/Font");
            // Single() requires the font resources to hold exactly one font, and the imported page
            // brings none of its own, so that one font is the Helvetica used for the mark.
            Assert.Equal("/Helvetica", fonts.Elements.Select(f => ((PdfDictionary)DictionaryElements.Resolve(f.Value)).Elements.GetName("/BaseFont")).Single());
        }
    }
}
