/*
 * Keeps two process-wide font lookup tables; the static properties hand out the live dictionaries,
 * so whatever one caller adds is seen by every other, and nothing here clears them.
 */
using System.Collections.Generic;
using PdfEdit.Drawing;
using PdfEdit.Pdf.IO;
namespace PdfPrintingNet.PdfEdit.Fonts
{
    internal static class DocumentFonts
    {
        /// <summary>
        /// A plain Dictionary, so concurrent writers need their own locking.
        /// </summary>
        private static readonly Dictionary<string, XFontSource> _Dic_DocumentFontsName = new Dictionary<string, XFontSource>();
        private static readonly Dictionary<string, string> _Dic_DocumentFontsKeyName = new Dictionary<string, string>();
        public static Dictionary<string, XFontSource> DocumentAcroFontsName
        {
            get
            {
                return _Dic_DocumentFontsName;
            }
        }
        public static Dictionary<string, string> DocumentFontsKeyName
        {
            get
            {
                return _Dic_DocumentFontsKeyName;
            }
        }
    }
}
