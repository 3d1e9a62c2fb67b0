using PdfEdit.Pdf.Advanced;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A PDF value that can be an indirect object: a dictionary or an array. Reference is set
    /// once the object is in its document's cross-reference table.
    /// </summary>
    public abstract class PdfObject : PdfItem
    {
        internal PdfDocument _document;

        protected PdfObject()
        {
        }

        protected PdfObject(PdfDocument document)
        {
            _document = document;
        }

        public virtual PdfDocument Owner
        {
            get { return _document; }
        }

        /// <summary>
        /// The reference of an indirect object, null for a direct one.
        /// </summary>
        public PdfReference Reference { get; internal set; }
    }

    /// <summary>
    /// An indirect object holding a plain value (a number, a name, a string), such as an indirect
    /// /Length.
    /// </summary>
    internal sealed class PdfValueObject : PdfObject
    {
        public PdfValueObject(PdfDocument document, PdfItem value) : base(document)
        {
            Value = value;
        }

        public PdfItem Value { get; set; }

        internal override void WriteObject(PdfEdit.Pdf.IO.PdfWriter writer)
        {
            Value.WriteObject(writer);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
