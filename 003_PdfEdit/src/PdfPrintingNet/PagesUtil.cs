using System;
using System.Collections.Generic;
using System.Drawing.Printing;
namespace PdfPrintingNet
{
    internal class PagesUtil
    {
        public PagesUtil()
        {

        }
        /// <summary>
        /// Validate if the print Range is correct for a specific page count
        /// </summary>
        /// <param name="printRange">string</param>
        /// <param name="pages">int</param>
        /// <returns>bool</returns>
        public static bool IsValidPrintRange(string printRange, int pages)
        {
            // Trim throws on a null printRange. A blank or whitespace-only range means no
            // restriction and counts as valid.
            if (string.IsNullOrEmpty(printRange.Trim()))
                return true;

            // After removing spaces, an empty item from "1,,3" or a trailing separator makes the
            // whole range invalid.
            foreach (string item in printRange.Trim().Replace(" ", string.Empty).Split(new char[] { ';', ',' }))
            {
                string tempValue = item;
                if (string.IsNullOrEmpty(item))
                    return false;

                // Digits and dashes are stripped out, and anything left over (letters, dots,
                // signs) rejects the item before any parsing.
                for (int i = 0; i < 10; i++)
                {
                    tempValue = tempValue.Replace(i.ToString(), string.Empty);
                }
                tempValue = tempValue.Replace("-", string.Empty);
                if (!string.IsNullOrEmpty(tempValue))
                    return false;

                if (item.Contains("-"))
                {
                    if (!IsValidPrintRangeInterval(item, pages))
                        return false;
                }
                else
                {
                    if (!IsValidPageNumber(item, pages))
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Verify if the page interval is within 1 and pages number
        /// </summary>
        /// <param name="interval">string</param>
        /// <param name="pages">int</param>
        /// <returns>bool</returns>
        public static bool IsValidPrintRangeInterval(string interval, int pages)
        {
            // Exactly one dash is allowed. "2-5" passes, "2-5-7" fails, and an open end like "3-"
            // fails because the empty side does not parse. Reversed intervals such as "5-2" are
            // accepted.
            string[] arrayPages = interval.Split('-');
            if (arrayPages.Length != 2)
            {
                return false;
            }
            else
            {
                if (!IsValidPageNumber(arrayPages[0], pages))
                {
                    return false;
                }
                if (!IsValidPageNumber(arrayPages[1], pages))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Verify if the page is within 1 and pages number
        /// </summary>
        /// <param name="pageNumber">string</param>
        /// <param name="pages">int</param>
        /// <returns>bool</returns>
        public static bool IsValidPageNumber(string pageNumber, int pages)
        {
            int page;
            if (!int.TryParse(pageNumber, out page))
            {
                return false;
            }
            // Bounds are 1..pages inclusive, so with pages 0 every number is rejected.
            if (page < 1 || page > pages)
            {

                return false;
            }
            return true;
        }
        /// <summary>
        /// Convert print settings property to string
        /// </summary>
        /// <param name="settings">PrinterSettings</param>
        /// <param name="pages">int</param>
        /// <returns>string</returns>
        public static string GetPagesFromPrinterSettings(System.Drawing.Printing.PrinterSettings settings, int pages)
        {
            string fromPage = string.Empty;
            string toPage = string.Empty;
            // A FromPage or ToPage of zero or less counts as unset and falls back to 1 or pages.
            // Only ToPage is clamped: FromPage 0, ToPage 50, pages 10 gives "1-10". FromPage 12
            // with pages 10 gives "12-10", which the interval check later rejects.
            if (settings.FromPage > 0)
                fromPage = settings.FromPage.ToString();
            if (settings.ToPage > 0)
                toPage = settings.ToPage > pages ? pages.ToString() : settings.ToPage.ToString();

            if (string.IsNullOrEmpty(fromPage))
                fromPage = "1";
            if (string.IsNullOrEmpty(toPage))
                toPage = pages.ToString();
            return fromPage + "-" + toPage;

        }
        /// <summary>
        /// Add all the pages of a document to a list of pages to print
        /// </summary>
        /// <param name="pagesToPrint" type="List(Of Integer)">List of Integer to fill with the pages to print</param>
        /// <param name="pages">Is the full page count</param>
        /// <param name="rangeType">Range Type of pages to print</param>
        public static void AddAllToPagesToPrint(ref List<int> pagesToPrint, int pages, PdfPrint.RangeTypes rangeType)
        {
            // Appends in ascending order without clearing the list. With 5 pages, JustEven adds
            // 2,4 and JustOdd adds 1,3,5.
            for (int page = 1; page <= pages; page++)
            {
                if (rangeType == PdfPrint.RangeTypes.JustEven && page % 2 == 0)
                {
                    pagesToPrint.Add(page);
                }
                if (rangeType == PdfPrint.RangeTypes.JustOdd && page % 2 != 0)
                {
                    pagesToPrint.Add(page);
                }
                if (rangeType == PdfPrint.RangeTypes.All)
                {
                    pagesToPrint.Add(page);
                }
            }
        }
        /// <summary>
        /// Add pages from a range to ba added to the print range
        /// </summary>
        /// <param name="pagesToPrint" type="List(Of Integer)">List of integer to fill with the pages to print</param>
        /// <param name="pageRange" type="String">is the page range to be added to the page print collection</param>
        /// <param name="pages" type="Integer">full page count of the document</param>
        public static void AddRangeToPagesToPrint(ref List<int> pagesToPrint, string pageRange, int pages, PdfPrint.RangeTypes rangeType)
        {
            // An invalid interval is skipped silently and adds no pages.
            if (!IsValidPrintRangeInterval(pageRange, pages))
                return;
            string[] bounds = pageRange.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            int fromPage = int.Parse(bounds[0]);
            int toPage = int.Parse(bounds[1]);
            // A reversed range is walked downwards: "5-2" gives total |2-5|+1 = 4, producing
            // 5,4,3,2 before filtering.
            int total = (System.Math.Abs(toPage - fromPage)) + 1;
            for (int i = 0; i < total; i++)
            {
                int page;
                // if the toPage is greater than the fromPage then add, else sustract
                page = fromPage < toPage ? fromPage + i : fromPage - i;

                //Check filters
                if (page % 2 != 0 && rangeType == PdfPrint.RangeTypes.JustEven && page <= pages)
                {
                    continue;
                }
                if (page % 2 == 0 && rangeType == PdfPrint.RangeTypes.JustOdd && page <= pages)
                {
                    continue;
                }
                if (page <= pages)
                    pagesToPrint.Add(page);
            }
        }

        /// <summary>
        /// Add a page number to the list of pages to print
        /// </summary>
        /// <param name="pagesToPrint" type="List(Of Integer)">List of integer to fill with the pages to print</param>
        /// <param name="pageRange" type="String">is the page number to be added to the page print collection</param>
        /// <param name="pages" type="Integer">full page count of the document</param>
        public static void AddNumberToPagesToPrint(ref List<int> pagesToPrint, string pageRange, int pages, PdfPrint.RangeTypes rangeType)
        {
            // Duplicates are not removed, so "2,2" or "1-3,2" adds page 2 twice.
            if (!IsValidPageNumber(pageRange, pages))
                return;
            int pageNum = int.Parse(pageRange);
            if (rangeType == PdfPrint.RangeTypes.All && pageNum <= pages)
            {
                pagesToPrint.Add(pageNum);
                return;
            }
            //Check filters
            if (pageNum % 2 == 0 && rangeType == PdfPrint.RangeTypes.JustEven && pageNum <= pages)
            {
                pagesToPrint.Add(pageNum);
            }
            if (pageNum % 2 != 0 && rangeType == PdfPrint.RangeTypes.JustOdd && pageNum <= pages)
            {
                pagesToPrint.Add(pageNum);
            }
        }

        /// <summary>
        /// Fill the list with all the pages that should be printed
        /// </summary>
        /// <param name="pagesToPrint" type="List(Of Integer)">List of integer to fill with the pages to print</param>
        /// <param name="rangeConfiguration" type="String">Page Number o interval to be added to the print page collection</param>
        /// <param name="rangeType" type="PdfPrint.RangeType)">PdfPrint.RangeType, Type of pages to be added</param>
        /// <param name="pages" type="Integer">full page number of the document</param>
        /// <param name="printerSettings" type="Printing.PrinterSettings">PrinterSettings</param>
        public static void FillPagesToPrint(ref List<int> pagesToPrint, string rangeConfiguration, PdfPrint.RangeTypes rangeType, int pages, System.Drawing.Printing.PrinterSettings printerSettings)
        {
            // Any earlier contents of the list are discarded. Replace throws on a null
            // rangeConfiguration.
            pagesToPrint.Clear();
            //Clean unusefull characters
            rangeConfiguration = rangeConfiguration.Replace(" ", string.Empty);
            if (string.IsNullOrEmpty(rangeConfiguration))
            {
                // An empty configuration falls back to the dialog when it names pages (SomePages,
                // or a nonzero From or To). Otherwise every page is added, filtered by rangeType.
                if (printerSettings != null && (printerSettings.PrintRange == PrintRange.SomePages || printerSettings.FromPage != 0 || printerSettings.ToPage != 0))
                {
                    rangeConfiguration = GetPagesFromPrinterSettings(printerSettings, pages);
                }
                else
                {
                    AddAllToPagesToPrint(ref pagesToPrint, pages, rangeType);
                    return;
                }
            }

            // Empty entries are dropped here, so "1,,3" prints pages 1 and 3 even though
            // IsValidPrintRange rejects it. Items keep their typed order, and each one is
            // validated on its own.
            foreach (string item in rangeConfiguration.Split(new string[] { "," , ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.Contains("-"))
                {
                    AddRangeToPagesToPrint(ref pagesToPrint, item, pages, rangeType);
                }
                else
                {
                    AddNumberToPagesToPrint(ref pagesToPrint, item, pages, rangeType);
                }
            }
        }
        /// <summary>
        /// Verify if the page print range is valid for print in the printer
        /// </summary>
        /// <param name="printRange"></param>
        /// <param name="pages"></param>
        /// <returns></returns>
        public static bool IsValidAdobePrintRange(string printRange, int pages)
        {
            // Only a single page or a single interval passes. A list such as "1,3" fails because
            // it parses as neither.
            if (string.IsNullOrEmpty(printRange.Trim()))
                return true;
            if (!printRange.Contains("-"))
                return IsValidPageNumber(printRange, pages);
            return IsValidPrintRangeInterval(printRange, pages);
        }
        /// <summary>
        /// Update total page variable with value.
        /// </summary>
        /// <param name="rangeConfiguration"></param>
        /// <param name="pages"></param>
        public static string UpdatePages(string rangeConfiguration, int pages)
        {
            // Only ';' separates items, and open-ended items are completed with the page count:
            // "1-;4" with pages 10 gives "1-10;4".
            string[] temporalArray = rangeConfiguration.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            string rangeToReturn = string.Empty;
            foreach (string item in temporalArray)
            {
                if (!string.IsNullOrEmpty(rangeToReturn))
                    rangeToReturn += ";";
                rangeToReturn += item.Trim();
                if (item.Trim().EndsWith("-"))
                    rangeToReturn += pages.ToString();
            }
            return rangeToReturn;
        }
    }
}
