/*
 * Command-line tool that dispatches on a case-insensitive verb to merge, split, extract or remove.
 * Main checks the argument count for each verb; a wrong count or an unknown verb prints Usage and
 * returns 2. Each operation opens its inputs in Import mode and turns page lists into page numbers
 * through ReadPages. It then hands the work to DocumentUtil and writes each result through Save,
 * which adds the licence. Invalid input returns 1 after a message, an exception returns 1 with its
 * message, and success returns 0.
 */
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using System;
using System.Collections.Generic;

namespace DocumentMergeSplitExtractRemove
{
    /// <summary>
    /// Command line start: merge, split, extract or remove pages of PDF files. Page lists are
    /// typed as "1-3,5" (';' also separates; "5-2" runs backwards); for merge, "all" takes every
    /// page. The licence comes from pdfeditdemo.ini in the current directory, when it has one.
    /// </summary>
    static class Program
    {
        private const string Usage =
            "Usage:\n" +
            "  merge <in1.pdf> <in2.pdf> <out.pdf> [<pages of in1> [<pages of in2>]]   (default: all)\n" +
            "  split <in.pdf> <last page of the first part> <out1.pdf> <out2.pdf>\n" +
            "  extract <in.pdf> <pages> <out.pdf>\n" +
            "  remove <in.pdf> <pages> <out.pdf>\n" +
            "Page lists: e.g. \"1-3,5\" or \"4-2;7\".";

        internal static int Main(string[] args)
        {
            // Lowercased so that "MERGE" and "merge" match. No arguments gives an empty verb,
            // which matches no case.
            string verb = args.Length > 0 ? args[0].ToLowerInvariant() : "";
            try
            {
                switch (verb)
                {
                    case "merge":
                        // Four to six arguments: the verb, two inputs, the output, and up to two
                        // optional page lists.
                        if (args.Length >= 4 && args.Length <= 6)
                            return Merge(args);
                        // Falling out of the switch leads to the usage text and exit code 2.
                        break;
                    case "split":
                        if (args.Length == 5)
                            return Split(args);
                        break;
                    case "extract":
                    case "remove":
                        if (args.Length == 4)
                            return ExtractOrRemove(verb, args[1], args[2], args[3]);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Error: " + ex.Message);
                return 1;
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }

        private static int Merge(string[] args)
        {
            PdfDocument pdf1 = PdfReader.Open(args[1], PdfDocumentOpenMode.Import);
            PdfDocument pdf2 = PdfReader.Open(args[2], PdfDocumentOpenMode.Import);
            // A missing page list means every page of that input.
            List<int> pages1 = ReadPages(args.Length > 4 ? args[4] : "all", pdf1, args[1]);
            List<int> pages2 = ReadPages(args.Length > 5 ? args[5] : "all", pdf2, args[2]);
            // Both lists are parsed before this check, so a message is printed for each invalid
            // list, not just the first.
            if (pages1 == null || pages2 == null)
                return 1;
            Save(DocumentUtil.MergePDFDocuments(pdf1, pdf2, pages1, pages2), args[3]);
            return 0;
        }

        private static int Split(string[] args)
        {
            PdfDocument input = PdfReader.Open(args[1], PdfDocumentOpenMode.Import);
            int page;
            // The split page must be a number from 1 to the input's page count. Anything else is
            // reported with the valid range.
            if (!int.TryParse(args[2], out page) || page < 1 || page > input.PageCount)
            {
                Console.Error.WriteLine("Invalid page number '{0}': {1} has pages 1 to {2}.", args[2], args[1], input.PageCount);
                return 1;
            }
            // Start as null; SplitPDF fills both through its ref parameters.
            PdfDocument output1 = null;
            PdfDocument output2 = null;
            DocumentUtil.SplitPDF(input, page, ref output1, ref output2);
            Save(output1, args[3]);
            Save(output2, args[4]);
            return 0;
        }

        private static int ExtractOrRemove(string verb, string inputPath, string pageList, string outputPath)
        {
            PdfDocument input = PdfReader.Open(inputPath, PdfDocumentOpenMode.Import);
            List<int> pages = ReadPages(pageList, input, inputPath);
            if (pages == null)
                return 1;
            // The verb was lowercased in Main, so any value other than "extract" here can only be
            // "remove".
            Save(verb == "extract" ? DocumentUtil.ExtractPDFPages(input, pages) : DocumentUtil.RemovePDFPages(input, pages), outputPath);
            return 0;
        }

        /// <summary>
        /// The page numbers of a list, or null (with a message) for an invalid list.
        /// </summary>
        private static List<int> ReadPages(string pageList, PdfDocument document, string path)
        {
            // "all" becomes a full range; a 12-page file gives "1-12".
            if (pageList.Equals("all", StringComparison.OrdinalIgnoreCase))
                pageList = "1-" + document.PageCount;
            if (!PagesNumberUtil.IsValidPrintRange(pageList, document.PageCount))
            {
                Console.Error.WriteLine("Invalid page list '{0}' for {1}: use page numbers and ranges from 1 to {2}, e.g. \"1-3,5\".", pageList, path, document.PageCount);
                return null;
            }
            // Reached only for a list that passed the range check against this document's page
            // count.
            return PagesNumberUtil.GetPageNumbers(pageList, document.PageCount);
        }

        private static void Save(PdfDocument document, string path)
        {
            // The ini is read again on every save, so split reads it twice.
            ConfigFile config = new ConfigFile();
            ConfigFile.SetConfigFromIni(config);
            // Only the key is checked here; the company is passed even when it is empty.
            if (!string.IsNullOrEmpty(config.LicenseKey))
                document.SetLicenseInfo(config.Company, config.LicenseKey);
            document.Save(path);
            Console.WriteLine("{0}: {1} page(s)", path, document.PageCount);
        }
    }
}
