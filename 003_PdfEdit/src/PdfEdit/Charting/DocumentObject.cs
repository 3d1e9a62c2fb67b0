namespace PdfEdit.Charting
{
    /// <summary>
    /// Base of the chart elements; an element may be made from a base object it belongs to.
    /// </summary>
    public class DocumentObject
    {
        public DocumentObject()
        {
        }

        internal DocumentObject(DocumentObject parent)
        {
            Parent = parent;
        }

        internal DocumentObject Parent { get; private set; }
    }
}
