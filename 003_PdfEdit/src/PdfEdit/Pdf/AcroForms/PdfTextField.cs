using PdfEdit.Pdf.Annotations;

namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// A text field (/FT /Tx) that is its own widget.
    /// </summary>
    public sealed class PdfTextField : PdfWidgetAnnotation
    {
        public PdfTextField(PdfDocument document) : base(document)
        {
        }

        /// <summary>
        /// Sets the field's value (/V).
        /// </summary>
        public string Text
        {
            set { Elements.SetString("/V", value); }
        }
    }
}
