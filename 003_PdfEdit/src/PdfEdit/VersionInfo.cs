/*
 * Holds constant descriptive strings about the library and builds a combined library-information
 * string intended for document properties.
 */
namespace PdfEdit
{
    /// <summary>
    /// Provides information about the library.
    /// </summary>
    internal static class VersionInfo
    {
        public const string Title = "Quarorio PdfPrintingCore library";
        public const string Description = "A .NET library editing, viewing and printing PDF.";
        public const string Producer = "Quarorio PdfPrintingCore library 1.1.4221-gdi (www.vendor.example)";
        public const string Version = "1.1.4221.0";
        public const string Url = "www.vendor.example";
        public const string Company = "Quarorio Ltd.";
        public const string Product = "PDFPrinting.Net";
        public const string Copyright = "Copyright © 2022 Quarorio Ltd.";
        public const string Trademark = "PDFPrinting.Net";
        internal static string GetLibraryInformationForDocumentProperties()
        {
            // Fills a format string taken from af.ew with three arguments: another af.ew value,
            // the version returned by PdfPrintingNet.Helper.GetLibraryVersion at run time, and a
            // third af.ew value; the result is rebuilt on every call rather than cached.
            return string.Format((af.ew(1838310311)), (af.ew(1838305067)), PdfPrintingNet.Helper.GetLibraryVersion(), (af.ew(1838310323)));
        }
    }
}
