using PdfEdit.Pdf.Annotations;

namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// A check box field (/FT /Btn) that is its own widget.
    /// </summary>
    public sealed class PdfCheckBoxField : PdfWidgetAnnotation
    {
        public PdfCheckBoxField(PdfDocument document) : base(document)
        {
        }
    }
}
