/*
 * Builds new PdfDocument objects from the pages of existing ones by merging two documents,
 * extracting pages, splitting at a page or removing pages. Page selections are 1-based page
 * numbers, the same form that PagesNumberUtil.GetPageNumbers returns. Each selection is checked
 * against the source page count before any output is built. Numbers are then turned into 0-based
 * Pages indexes when copying. The source documents are only read, and every result is a fresh
 * PdfDocument filled through AddPage.
 */
using PdfEdit.Pdf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DocumentMergeSplitExtractRemove
{
    class DocumentUtil
    {
        /// <summary>
        /// Method for merging pdf document
        /// </summary>
        public static PdfDocument MergePDFDocument(PdfDocument pdf1, PdfDocument pdf2)
        {
            // Lists every page as a 1-based number, so a three-page document gives 1,2,3 and the
            // full merge can reuse the page-selection overload.
            List<int> pdf1Pages = new List<int>();
            for (int l = 0; l < pdf1.PageCount; l++)
            {
                pdf1Pages.Add(l + 1);
            }

            List<int> pdf2Pages = new List<int>();
            for (int l = 0; l < pdf2.PageCount; l++)
            {
                pdf2Pages.Add(l + 1);
            }

            return MergePDFDocuments(pdf1, pdf2, pdf1Pages, pdf2Pages);
        }


        /// <summary>
        /// Method for merging pdf document selected pages
        /// </summary>
        public static PdfDocument MergePDFDocuments(PdfDocument pdf1, PdfDocument pdf2, List<int> pdf1Pages, List<int> pdf2Pages)
        {
            // All numbers from both lists are checked before the output document is created, so an
            // out-of-range entry throws and no partial result is returned; for example, 4 in a
            // three-page document throws.
            if (pdf1Pages != null)
            {
                for (int l = 0; l < pdf1Pages.Count; l++)
                {
                    if ((pdf1Pages[l] < 1) || (pdf1Pages[l] > pdf1.Pages.Count))
                    {
                        throw new Exception(string.Format("Page number {0} doesn't exist in the document.", pdf1Pages[l]));
                    }
                }
            }

            if (pdf2Pages != null)
            {
                for (int l = 0; l < pdf2Pages.Count; l++)
                {
                    if ((pdf2Pages[l] < 1) || (pdf2Pages[l] > pdf2.Pages.Count))
                    {
                        throw new Exception(string.Format("Page number {0} doesn't exist in the document.", pdf2Pages[l]));
                    }
                }
            }

            // Pages go in list order, first document's then second's; a number listed twice is
            // added twice.
            PdfDocument pdf = new PdfDocument();
            foreach (int pageNumber in pdf1Pages)
            {
                // Subtracting 1 converts the 1-based page number into the 0-based Pages index.
                pdf.AddPage(pdf1.Pages[pageNumber - 1]);
            }
            foreach (int pageNumber in pdf2Pages)
            {
                pdf.AddPage(pdf2.Pages[pageNumber - 1]);
            }

            return pdf;
        }


        /// <summary>
        /// Method for extracting pdf document pages
        /// </summary>
        public static PdfDocument ExtractPDFPages(PdfDocument pdfInput, List<int> pdfPages)
        {
            if (pdfPages != null)
            {
                for (int l = 0; l < pdfPages.Count; l++)
                {
                    if ((pdfPages[l] < 1) || (pdfPages[l] > pdfInput.Pages.Count))
                    {
                        throw new Exception(string.Format("Page number {0} doesn't exist in the document.", pdfPages[l]));
                    }
                }
            }

            PdfDocument pdf = new PdfDocument();
            // The result keeps the order of pdfPages, so a selection of 3,1 puts page 3 first.
            foreach (int pageNumber in pdfPages)
            {
                pdf.AddPage(pdfInput.Pages[pageNumber - 1]);
            }

            return pdf;
        }

        /// <summary>
        /// Method for splitting pdf document
        /// </summary>
        public static void SplitPDF(PdfDocument pdfInput, int page, ref PdfDocument pdfOutput1, ref PdfDocument pdfOutput2)
        {
            // The split page must exist; it becomes the last page of the first output.
            if ((page < 1) || (page > pdfInput.Pages.Count))
            {
                throw new Exception(string.Format("Page number {0} doesn't exist in the document.", page));
            }

            // Both ref outputs are replaced; splitting a five-page document at 2 gives pages 1-2
            // and 3-5, and splitting at the last page leaves the second output empty.
            pdfOutput1 = new PdfDocument();
            for (int i = 0; i < page; i++)
            {
                pdfOutput1.AddPage(pdfInput.Pages[i]);
            }

            pdfOutput2 = new PdfDocument();
            for (int i = page; i < pdfInput.Pages.Count; i++)
            {
                pdfOutput2.AddPage(pdfInput.Pages[i]);
            }
        }


        /// <summary>
        /// Method for removing pdf document pages
        /// </summary>
        public static PdfDocument RemovePDFPages(PdfDocument pdfInput, List<int> pdfPages)
        {
            if (pdfPages != null)
            {
                for (int l = 0; l < pdfPages.Count; l++)
                {
                    if ((pdfPages[l] < 1) || (pdfPages[l] > pdfInput.Pages.Count))
                    {
                        throw new Exception(string.Format("Page number {0} doesn't exist in the document.", pdfPages[l]));
                    }
                }
            }

            PdfDocument pdf = new PdfDocument();
            for (int l = 0; l < pdfInput.PageCount; l++)
            {
                // Pages are kept in their original order, and l + 1 compares the 0-based loop
                // index with the 1-based numbers to drop; repeated numbers in pdfPages drop a page
                // only once.
                if (!pdfPages.Contains(l + 1))
                {
                    pdf.AddPage(pdfInput.Pages[l]);
                }
            }

            return pdf;
        }
    }
}
