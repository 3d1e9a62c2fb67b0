namespace PdfEdit.Pdf.Advanced
{
    /// <summary>
    /// Document values the library's own code needs.
    /// </summary>
    internal sealed class PdfInternals
    {
        private readonly PdfDocument _document;

        internal PdfInternals(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// The bytes of the trailer's /ID[0], one char per byte; "" without an /ID.
        /// </summary>
        public string FirstDocumentID
        {
            get
            {
                PdfArray id = _document._trailer.Elements.GetArray("/ID");
                PdfString first = id == null || id.Elements.Count == 0 ? null : id.Elements.GetObject(0) as PdfString;
                return first == null ? "" : first.Value;
            }
        }
    }
}
