namespace PdfEdit.Pdf.Advanced
{
    /// <summary>
    /// A reference "n g R" to an indirect object. One instance per object id and document, so
    /// it is also the object's cross-reference entry; Value is null until the object is known.
    /// </summary>
    public sealed class PdfReference : PdfItem
    {
        /// <param name="position">Where the reference or its object was found in the file.</param>
        public PdfReference(PdfObjectID objectID, int position)
        {
            ObjectID = objectID;
            Position = position;
        }

        internal PdfReference(PdfObject value)
        {
            Value = value;
            value.Reference = this;
        }

        public PdfObjectID ObjectID { get; internal set; }

        public int Position { get; internal set; }

        public PdfObject Value { get; internal set; }

        internal override void WriteObject(PdfEdit.Pdf.IO.PdfWriter writer)
        {
            writer.WriteReference(this);
        }

        public override string ToString()
        {
            return ObjectID + " R";
        }
    }
}
