/*
 * Validates and parses page-selection text such as "1-3;5,7" for a document with a known page
 * count. Entries are separated by ';' or ',' with spaces ignored; each entry is a single page or a
 * from-to range, and ranges may run downwards. IsValidPrintRange checks the whole string through
 * the interval and single-page checks. GetPageNumbers turns the text into 1-based page numbers,
 * using GetRange and the NOT_SET marker to drop entries it cannot read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DocumentMergeSplitExtractRemove
{
    class PagesNumberUtil
    {
        /// <summary>
        /// Marks an unread range bound; it can never be a page because pages start at 1.
        /// </summary>
        private const int NOT_SET = -1;

        /// <summary>
        /// Method which verifies if the entered interval is valid
        /// </summary>
        internal static bool IsValidPrintRangeInterval(string pages, int numberOfPages)
        {
            // Exactly one '-' with a number on each side is needed, so "2-4" and "4-2" pass while
            // "2-" and "1-2-3" fail; both bounds must then lie in 1..numberOfPages.
            string[] list = pages.Split('-');

            if (list.Length != 2)
            {
                return false;
            }

            int fromPage;
            if (!int.TryParse(list[0], out fromPage))
            {
                return false;
            }
            int toPage;
            if (!int.TryParse(list[1], out toPage))
            {
                return false;
            }

            if (toPage > numberOfPages)
            {
                return false;
            }

            if (fromPage > numberOfPages)
            {
                return false;
            }

            if (fromPage < 1)
            {
                return false;
            }

            if (toPage < 1)
            {
                return false;
            }

            foreach (string s in list)
            {
                int i;
                if (!int.TryParse(s, out i))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Validate page number
        /// </summary>
        internal static bool IsValidPageNumber(string pages, int numberOfPages)
        {
            int page;
            if (!int.TryParse(pages, out page))
            {
                return false;
            }

            // With 10 pages, "10" passes while "0" and "11" fail.
            if (page == 0)
            {
                return false;
            }

            if (page > numberOfPages)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Method which verifies if the entered interval is valid
        /// </summary>
        internal static bool IsValidPrintRange(string pages, int numberOfPages)
        {
            // Blank or whitespace-only text counts as a valid selection.
            if (string.IsNullOrEmpty(pages.Trim()))
            {
                return true;
            }

            // A doubled or trailing separator, as in "1,,2" or "1;", yields an empty entry that
            // the next check rejects.
            string[] intervals = pages.Trim().Replace(" ", "").Split(new char[] { ';', ',' });
            foreach (string interval in intervals)
            {
                string intervalCopy = interval;
                // Check if empty
                if (string.IsNullOrEmpty(interval))
                {
                    return false;
                }

                // Digits and hyphens are stripped; anything left, such as the 'a' of "2a", is a
                // character outside the allowed set.
                for (int i = 0; i < 10; i++)
                {
                    intervalCopy = intervalCopy.Replace(i.ToString(), "");
                }

                intervalCopy = intervalCopy.Replace("-", "");

                // Check for first error - contains something that is not a number or -
                if (!string.IsNullOrEmpty(intervalCopy))
                {
                    return false;
                }

                // Each interval should be either a page number or an interval separated by -
                if (interval.Contains("-"))
                {
                    if (!IsValidPrintRangeInterval(interval, numberOfPages))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!IsValidPageNumber(interval, numberOfPages))
                    {
                        return false;
                    }
                }                
            }

            return true;
        }


        /// <summary>
        /// Get print range
        /// </summary>
        private static void GetRange(string pageRange, ref int fromPage, ref int toPage)
        {
            // Both bounds start as NOT_SET so the caller sees a usable pair only when every step
            // succeeds.
            fromPage = NOT_SET;
            toPage = NOT_SET;

            string[] list = pageRange.Split('-');

            if (list.Length != 2)
            {
                return;
            }

            if (!int.TryParse(list[0], out fromPage))
            {
                return;
            }
            // int.TryParse writes 0 into its out value when it fails, so fromPage is reset here. A
            // failed first parse instead leaves fromPage at 0 and toPage at NOT_SET, which the
            // caller's both-set test still rejects.
            if (!int.TryParse(list[1], out toPage))
            {
                fromPage = NOT_SET;
                return;
            }
            
            // Check negative case
            if (fromPage < 1)
            {
                fromPage = NOT_SET;
                toPage = NOT_SET;
            }
            if (toPage < 1)
            {
                fromPage = NOT_SET;
                toPage = NOT_SET;
            }
        }


        /// <summary>
        /// Gets the print page range
        /// </summary>
        public static List<int> GetPageNumbers(string pages, int pageCount)
        {
            List<int> pageNumbers = new List<int>();

            // Entries are split as in IsValidPrintRange, but empty entries are skipped here
            // instead of failing the whole string.
            string[] intervals = pages.Trim().Replace(" ", "").Split(new char[] { ';', ',' });

            foreach (string interval in intervals)
            {
                if (!string.IsNullOrEmpty(interval.Trim()))
                {
                    if (interval.Contains("-"))
                    {
                        int fromPage = NOT_SET;
                        int toPage = NOT_SET;

                        GetRange(interval, ref fromPage, ref toPage);

                        // Ranges with an unreadable bound or a bound below 1 are dropped without
                        // error.
                        if (fromPage != NOT_SET && toPage != NOT_SET)
                        {
                            int pageNumber = 0;
                            // n counts the pages in the range inclusively in either direction;
                            // "5-3" gives n = 3 and adds 5,4,3, and "2-2" adds just 2.
                            for (int i = 0, n = Math.Abs(toPage - fromPage) + 1; i < n; ++i)
                            {
                                if (fromPage < toPage)
                                    pageNumber = fromPage + i;
                                else
                                    pageNumber = fromPage - i;
                                pageNumbers.Add(pageNumber);
                            }
                        }
                    }
                    else
                    {
                        // It contains a page number
                        int pageNumber;
                        if (int.TryParse(interval, out pageNumber))
                        {
                            // Zero is skipped; a negative number contains '-' and so never reaches
                            // this branch.
                            if (pageNumber > 0)
							{
								// Only single pages are checked for duplicates, so "1-3,2" gives
								// 1,2,3 while "2,1-3" gives 2,1,2,3.
								if (!pageNumbers.Contains(pageNumber))
									pageNumbers.Add(pageNumber);
							}
                        }
                    }
                }
            }

            return pageNumbers;
        }
    }
}
