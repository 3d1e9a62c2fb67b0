namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// How PdfReader opens a document. Either way the document is read whole into memory, its
    /// pages can be copied, and it can be saved.
    /// </summary>
    public enum PdfDocumentOpenMode
    {
        Modify,
        Import,
    }
}
