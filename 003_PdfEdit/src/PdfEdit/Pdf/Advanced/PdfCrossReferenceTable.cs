using System.Collections.Generic;

namespace PdfEdit.Pdf.Advanced
{
    /// <summary>
    /// The document's indirect objects by object id. Add makes an object indirect.
    /// </summary>
    internal sealed class PdfCrossReferenceTable
    {
        private readonly PdfDocument _document;
        private readonly Dictionary<PdfObjectID, PdfReference> _references = new Dictionary<PdfObjectID, PdfReference>();
        private int _maxObjectNumber;

        public PdfCrossReferenceTable(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Gives the object the next free object number; an object that is already indirect
        /// stays as it is.
        /// </summary>
        public void Add(PdfObject value)
        {
            if (value.Reference != null)
                return;
            PdfReference reference = new PdfReference(value);
            reference.ObjectID = new PdfObjectID(++_maxObjectNumber, 0);
            _references.Add(reference.ObjectID, reference);
            value._document = _document;
        }

        /// <summary>
        /// The reference for id, made (without a value yet) the first time it is asked for.
        /// </summary>
        internal PdfReference GetReference(PdfObjectID id)
        {
            PdfReference reference;
            if (!_references.TryGetValue(id, out reference))
            {
                reference = new PdfReference(id, 0);
                _references.Add(id, reference);
                if (id.ObjectNumber > _maxObjectNumber)
                    _maxObjectNumber = id.ObjectNumber;
            }
            return reference;
        }

        internal IEnumerable<PdfReference> References
        {
            get { return _references.Values; }
        }
    }
}
