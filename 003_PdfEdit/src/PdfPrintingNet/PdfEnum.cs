/*
 * Groups the integer constants handed to a native PDF rendering library; every value must equal
 * the native constant exactly, so none may be renumbered.
 */
using System;
namespace PdfPrintingNet
{
    internal class PdfEnum
    {
        public PdfEnum()
        {
        }
        /// <summary>
        /// Bit flags combined with OR; each member is a distinct power of two, so for example ANNOT
        /// | PRINTING gives 2049 and each bit can be tested on its own.
        /// </summary>
        [Flags]
        internal enum FPDF
        {
            ANNOT = 1,
            LCD_TEXT = 2,
            NO_NATIVETEXT = 4,
            GRAYSCALE = 8,
            DEBUG_INFO = 128,
            NO_CATCH = 256,
            RENDER_LIMITEDIMAGECACHE = 512,
            RENDER_FORCEHALFTONE = 1024,
            PRINTING = 2048,
            /// <summary>
            /// Listed out of numeric order, but 16 fills the gap between GRAYSCALE and DEBUG_INFO
            /// and overlaps no other bit.
            /// </summary>
            REVERSE_BYTE_ORDER = 16, 
            COMPACT_PRINT_PATHS = 536870912,
        }
        /// <summary>
        /// Numbering starts at 16, not zero, to match the native codes.
        /// </summary>
        internal enum FPDFDOC_AACTION
        {
            WC = 16,
            WS = 17,
            DS = 18,
            WP = 19,
            DP = 20,
        }
        internal enum FPDFPAGE_AACTION
        {
            OPEN = 0,
            CLOSE = 1,
        }
        internal enum FPDF_PAGE_OBJECT_TYPE
        {
            PDFPAGE_TEXT = 1,
            PDFPAGE_PATH = 2,
            PDFPAGE_IMAGE = 3,
            PDFPAGE_SHADING = 4,
            PDFPAGE_FORM = 5,
            PDFPAGE_INLINES = 6,
        }
        /// <summary>
        /// Only two modes are named; values between 0 and 5 have no member here.
        /// </summary>
        internal enum FPDF_PRINTMODE
        {
            EMF = 0,
            POSTSCRIPT3_PASSTHROUGH = 5         
        }
        /// <summary>
        /// Also combinable: 3 asks for both case matching and whole-word matching.
        /// </summary>
        [Flags]
        internal enum FPDF_SEARCH_FLAGS
        {
            FPDF_MATCHCASE = 1,
            FPDF_MATCHWHOLEWORD = 2,
        }
        /// <summary>
        /// Numbering skips 9 and 10, so the values cannot be treated as a dense range.
        /// </summary>
        internal enum FPDF_UNSP
        {
            DOC_XFAFORM = 1,
            DOC_PORTABLECOLLECTION = 2,
            DOC_ATTACHMENT = 3,
            DOC_SECURITY = 4,
            DOC_SHAREDREVIEW = 5,
            DOC_SHAREDFORM_ACROBAT = 6,
            DOC_SHAREDFORM_FILESYSTEM = 7,
            DOC_SHAREDFORM_EMAIL = 8,
            ANNOT_3DANNOT = 11,
            ANNOT_MOVIE = 12,
            ANNOT_SOUND = 13,
            ANNOT_SCREEN_MEDIA = 14,
            ANNOT_SCREEN_RICHMEDIA = 15,
            ANNOT_ATTACHMENT = 16,
            ANNOT_SIG = 17,
        }
    }
}
