using PdfEdit.Pdf.Annotations;

namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// A push button field (/FT /Btn with the push button flag) that is its own widget.
    /// </summary>
    public sealed class PdfPushButtonField : PdfWidgetAnnotation
    {
        public PdfPushButtonField(PdfDocument document) : base(document)
        {
        }
    }
}
