namespace PdfEdit.Pdf.Advanced
{
    /// <summary>
    /// The document catalog (/Root).
    /// </summary>
    internal sealed class PdfCatalog : PdfDictionary
    {
        public PdfCatalog(PdfDocument document) : base(document)
        {
            Elements.SetName("/Type", "/Catalog");
        }

        public PdfCatalog(PdfDictionary dict) : base(dict)
        {
        }
    }
}
