namespace PdfEdit.Pdf.Annotations
{
    /// <summary>
    /// A widget annotation (/Type /Annot /Subtype /Widget): where a form field shows on a page.
    /// The fields with a single widget are widget annotations themselves.
    /// </summary>
    public class PdfWidgetAnnotation : PdfDictionary
    {
        public PdfWidgetAnnotation(PdfDocument document) : base(document)
        {
            Elements.SetName("/Type", "/Annot");
            Elements.SetName("/Subtype", "/Widget");
        }
    }
}
