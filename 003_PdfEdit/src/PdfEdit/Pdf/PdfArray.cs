/*
 * An ordered array of items whose ArrayElements passes every added or replaced item through
 * DictionaryElements.AsValue, so an indirect object is kept as its reference. The typed getters
 * follow such references through DictionaryElements.Resolve, while the indexer and the enumerator
 * give the stored items unchanged. WriteObject emits the items in order through the writer, each
 * writing itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A PDF array.
    /// </summary>
    public class PdfArray : PdfObject
    {
        public PdfArray()
        {
            Elements = new ArrayElements();
        }

        public PdfArray(PdfDocument document) : base(document)
        {
            Elements = new ArrayElements();
        }

        /// <summary>
        /// Items go through Add one by one, in order, so each indirect item becomes its reference.
        /// </summary>
        public PdfArray(PdfDocument document, params PdfItem[] items) : this(document)
        {
            foreach (PdfItem item in items)
                Elements.Add(item);
        }

        public ArrayElements Elements { get; }

        internal override void WriteObject(PdfEdit.Pdf.IO.PdfWriter writer)
        {
            // A single space separates items, with none after the last; an empty array writes
            // "[]".
            writer.WriteRaw("[");
            for (int i = 0; i < Elements.Count; i++)
            {
                if (i > 0)
                    writer.WriteRaw(" ");
                Elements[i].WriteObject(writer);
            }
            writer.WriteRaw("]");
        }

        public override string ToString()
        {
            // For display only; the file output comes from WriteObject.
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < Elements.Count; i++)
                sb.Append(i > 0 ? " " : "").Append(Elements[i]);
            return sb.Append("]").ToString();
        }
    }

    /// <summary>
    /// The items of a PdfArray. Indirect objects given as values are stored as their references.
    /// </summary>
    public sealed class ArrayElements : IEnumerable<PdfItem>
    {
        private readonly List<PdfItem> _elements = new List<PdfItem>();

        public int Count
        {
            get { return _elements.Count; }
        }

        /// <summary>
        /// Gets the stored item; a reference stays a reference.
        /// </summary>
        public PdfItem this[int index]
        {
            get { return _elements[index]; }
            // Replacing keeps the same rule as Add: an indirect object is stored as its reference.
            set { _elements[index] = DictionaryElements.AsValue(value); }
        }

        public void Add(PdfItem item)
        {
            _elements.Add(DictionaryElements.AsValue(item));
        }

        public void Insert(int index, PdfItem item)
        {
            _elements.Insert(index, DictionaryElements.AsValue(item));
        }

        public void Clear()
        {
            _elements.Clear();
        }

        /// <summary>
        /// Gets the item at index with a reference followed to its object.
        /// </summary>
        public PdfItem GetObject(int index)
        {
            // A reference gives its object, and a value object gives the value it holds.
            return DictionaryElements.Resolve(_elements[index]);
        }

        /// <summary>
        /// A real, integer or unsigned integer becomes a double, so an integer 3 gives 3.0; any
        /// other item gives 0, while an index outside the list throws.
        /// </summary>
        public double GetReal(int index)
        {
            PdfItem item = GetObject(index);
            if (item is PdfReal)
                return ((PdfReal)item).Value;
            if (item is PdfInteger)
                return ((PdfInteger)item).Value;
            if (item is PdfUInteger)
                return ((PdfUInteger)item).Value;
            return 0;
        }

        public IEnumerator<PdfItem> GetEnumerator()
        {
            // Yields the stored items, so references come back unresolved.
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
