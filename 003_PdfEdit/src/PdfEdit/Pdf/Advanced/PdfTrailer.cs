namespace PdfEdit.Pdf.Advanced
{
    /// <summary>
    /// The trailer dictionary: /Root, /Info, /ID and, for encrypted files, /Encrypt.
    /// </summary>
    internal sealed class PdfTrailer : PdfDictionary
    {
        public PdfTrailer(PdfDocument document) : base(document)
        {
        }
    }
}
