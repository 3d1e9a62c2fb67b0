using PdfEdit.Pdf.Annotations;

namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// A combo box field (/FT /Ch with the combo flag) that is its own widget.
    /// </summary>
    public sealed class PdfComboBoxField : PdfWidgetAnnotation
    {
        public PdfComboBoxField(PdfDocument document) : base(document)
        {
        }
    }
}
