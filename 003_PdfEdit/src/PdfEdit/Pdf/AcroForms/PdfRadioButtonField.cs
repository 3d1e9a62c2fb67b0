namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// A radio button group (/FT /Btn with the radio flag): the parent field of one widget per
    /// button (/Kids).
    /// </summary>
    public sealed class PdfRadioButtonField : PdfDictionary
    {
        public PdfRadioButtonField(PdfDocument document) : base(document)
        {
        }
    }
}
