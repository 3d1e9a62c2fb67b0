using PdfEdit.Pdf;

namespace PdfEdit.Drawing.Pdf
{
    /// <summary>
    /// The indirect Form XObject (/Type /XObject /Subtype /Form) behind an XForm.
    /// </summary>
    internal sealed class PdfFormXObject : PdfDictionary
    {
        public PdfFormXObject(PdfDocument document, double width, double height) : base(document)
        {
            Elements.SetName("/Type", "/XObject");
            Elements.SetName("/Subtype", "/Form");
            Elements["/BBox"] = new PdfRectangle(0, 0, width, height);
            Elements["/Resources"] = new PdfDictionary(document);
            document._irefTable.Add(this);
        }
    }
}
