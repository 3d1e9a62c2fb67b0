using PdfEdit.Pdf.AcroForms;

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

        /// <summary>
        /// The interactive form (/AcroForm) read from the file or made by AcroFormBuilder, else null.
        /// </summary>
        public PdfAcroForm AcroForm
        {
            get { return Elements.GetObject("/AcroForm") as PdfAcroForm; }
            set { Elements["/AcroForm"] = value; }
        }
    }
}
