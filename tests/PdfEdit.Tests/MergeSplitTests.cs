/*
 * Runs the merge, split, extract and remove commands through Program.Main on PDFs built here, and
 * checks PagesNumberUtil's page-list rules. Each page gets its own width, so reading the widths
 * back shows which pages reached the output and in what order. xUnit makes a new instance for
 * every test, so each test gets its own temporary folder. The constructor creates that folder and
 * Dispose deletes it with all its files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentMergeSplitExtractRemove;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// The jobs of 002 run through its Program (page lists, DocumentUtil, save); each page is
    /// recognised by its width.
    /// </summary>
    public class MergeSplitTests : IDisposable
    {
        /// <summary>
        /// The GUID in the folder name keeps test instances from sharing or deleting each other's
        /// files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pdfedit-" + Guid.NewGuid().ToString("N"));

        public MergeSplitTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A PDF whose pages are widths[0], widths[1], ... points wide.
        /// </summary>
        internal static string MakePdf(string path, params int[] widths)
        {
            PdfDocument document = new PdfDocument();
            // Setting Width on each added page stores that page's tag, so MakePdf(p, 101, 102)
            // gives two pages 101 and 102 points wide.
            foreach (int width in widths)
                document.AddPage().Width = width;
            document.Save(path);
            return path;
        }

        internal static int[] Widths(string path)
        {
            PdfDocument document = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            // Import mode is enough for reading, and the cast back to int gives the whole-number
            // widths set in MakePdf unchanged.
            return document.Pages.Select(p => (int)p.Width).ToArray();
        }

        private string P(string name)
        {
            return Path.Combine(_dir, name);
        }

        [Fact]
        public void MergeTakesTheListedPagesOfBothInputsInListOrder()
        {
            MakePdf(P("a.pdf"), 101, 102, 103, 104);
            MakePdf(P("b.pdf"), 201, 202);
            // With no page lists, merge takes every page of the first input and then every page of
            // the second, and an exit code of 0 means success.
            Assert.Equal(0, Program.Main(new[] { "merge", P("a.pdf"), P("b.pdf"), P("all.pdf") }));
            Assert.Equal(new[] { 101, 102, 103, 104, 201, 202 }, Widths(P("all.pdf")));
            // The fourth and fifth arguments are page lists for a and b: "4-3;1" gives pages 4, 3
            // and 1 of a (104, 103, 101), and "2,2" gives page 2 of b only once (202).
            Assert.Equal(0, Program.Main(new[] { "merge", P("a.pdf"), P("b.pdf"), P("some.pdf"), "4-3;1", "2,2" }));
            Assert.Equal(new[] { 104, 103, 101, 202 }, Widths(P("some.pdf")));
        }

        [Fact]
        public void SplitPutsPagesUpToTheNumberInTheFirstPart()
        {
            MakePdf(P("a.pdf"), 101, 102, 103);
            // The number is the last page of the first part: 1 sends page 1 to 1.pdf and pages 2
            // to 3 to 2.pdf.
            Assert.Equal(0, Program.Main(new[] { "split", P("a.pdf"), "1", P("1.pdf"), P("2.pdf") }));
            Assert.Equal(new[] { 101 }, Widths(P("1.pdf")));
            Assert.Equal(new[] { 102, 103 }, Widths(P("2.pdf")));
        }

        [Fact]
        public void ExtractKeepsListOrder()
        {
            MakePdf(P("a.pdf"), 101, 102, 103);
            // The list "3,1" gives page 3 and then page 1, so the widths read back are 103 and
            // 101.
            Assert.Equal(0, Program.Main(new[] { "extract", P("a.pdf"), "3,1", P("out.pdf") }));
            Assert.Equal(new[] { 103, 101 }, Widths(P("out.pdf")));
        }

        [Fact]
        public void RemoveKeepsTheOtherPagesInOrder()
        {
            MakePdf(P("a.pdf"), 101, 102, 103, 104);
            // Removing "2-3" from four pages leaves pages 1 and 4 in their old order.
            Assert.Equal(0, Program.Main(new[] { "remove", P("a.pdf"), "2-3", P("out.pdf") }));
            Assert.Equal(new[] { 101, 104 }, Widths(P("out.pdf")));
        }

        [Fact]
        public void BadPageListOrNumberGivesAMessageAndNoFile()
        {
            MakePdf(P("a.pdf"), 101, 102);
            // Error output goes to a StringWriter so the messages can be counted, and the finally
            // block restores the old writer so later output is not lost.
            TextWriter error = Console.Error;
            StringWriter messages = new StringWriter();
            Console.SetError(messages);
            try
            {
                // The three calls fail for three reasons: "1-3" goes past the end of a 2-page
                // file, "x" is not a page list, and split at 3 is past the last page.
                Assert.Equal(1, Program.Main(new[] { "extract", P("a.pdf"), "1-3", P("out.pdf") }));
                Assert.Equal(1, Program.Main(new[] { "merge", P("a.pdf"), P("a.pdf"), P("out.pdf"), "all", "x" }));
                Assert.Equal(1, Program.Main(new[] { "split", P("a.pdf"), "3", P("1.pdf"), P("2.pdf") }));
            }
            finally
            {
                Console.SetError(error);
            }
            // Each failing call must write exactly one non-empty line, so three calls give three
            // lines.
            Assert.Equal(3, messages.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
            // A failing command must not leave a partial output file behind.
            Assert.False(File.Exists(P("out.pdf")) || File.Exists(P("1.pdf")));
        }

        [Fact]
        public void PageListRules()
        {
            // Valid: numbers and ranges (also reversed) split by ',' or ';', spaces ignored; empty.
            foreach (string valid in new[] { "1-3,5", "5-2;4", " 1 - 2 ; 3 ", "" })
                Assert.True(PagesNumberUtil.IsValidPrintRange(valid, 5), valid);
            // Invalid: empty entry, 0, past the end, letters, two dashes, leading dash.
            foreach (string invalid in new[] { "1,,2", "2,", "0", "6", "1-6", "a", "1-2-3", "-3" })
                Assert.False(PagesNumberUtil.IsValidPrintRange(invalid, 5), invalid);

            // "1-3,5" expands to 1, 2, 3, 5 in the order written.
            Assert.Equal(new List<int> { 1, 2, 3, 5 }, PagesNumberUtil.GetPageNumbers("1-3,5", 5));
            // A reversed range counts down: "5-3;1" gives 5, 4, 3 and then 1.
            Assert.Equal(new List<int> { 5, 4, 3, 1 }, PagesNumberUtil.GetPageNumbers("5-3;1", 5));
            // A single number is not added twice; a range repeats pages already listed.
            Assert.Equal(new List<int> { 2, 1, 2 }, PagesNumberUtil.GetPageNumbers("2,2,1-2", 5));
        }
    }
}
