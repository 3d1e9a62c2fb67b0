using PdfEdit.Pdf.Annotations;

namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// A signature field (/FT /Sig) that is its own widget, on a page of the document.
    /// </summary>
    public sealed class PdfSignatureField : PdfWidgetAnnotation
    {
        /// <param name="pageNumber">The 1-based number of the page the widget is on (/P).</param>
        /// <param name="number">Numbers the field's name (/T): "Signature1" for 1.</param>
        public PdfSignatureField(PdfDocument document, int pageNumber, int number) : base(document)
        {
            Elements.SetName("/FT", "/Sig");
            Elements.SetString("/T", "Signature" + number);
            Elements["/P"] = document.Pages[pageNumber - 1];
        }

        /// <summary>
        /// Sets where the widget is on the page (/Rect).
        /// </summary>
        public PdfRectangle Rectangle
        {
            set { Elements["/Rect"] = value; }
        }
    }
}
