using System.Collections;
using System.Collections.Generic;
using System.Text;
using PdfEdit.Pdf.Advanced;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A PDF dictionary, optionally with a stream. Keys keep their leading slash.
    /// </summary>
    public class PdfDictionary : PdfObject
    {
        public PdfDictionary()
        {
            Elements = new DictionaryElements();
        }

        public PdfDictionary(PdfDocument document) : base(document)
        {
            Elements = new DictionaryElements();
        }

        /// <summary>
        /// Copies the document, the entries and the stream of dict.
        /// </summary>
        public PdfDictionary(PdfDictionary dict) : base(dict._document)
        {
            Elements = new DictionaryElements();
            foreach (KeyValuePair<string, PdfItem> item in dict.Elements)
                Elements.Add(item);
            if (dict.Stream != null)
                Stream = new PdfStream(dict.Stream.Value);
        }

        public DictionaryElements Elements { get; }

        public PdfStream Stream { get; set; }

        /// <summary>
        /// Gives this dictionary a stream with the given (already encoded) bytes.
        /// </summary>
        public PdfStream CreateStream(byte[] value)
        {
            Stream = new PdfStream(value);
            return Stream;
        }

        internal override void WriteObject(PdfEdit.Pdf.IO.PdfWriter writer)
        {
            byte[] data = Stream == null ? null : writer.PrepareStreamData(Stream.Value);
            writer.WriteRaw("<<");
            foreach (KeyValuePair<string, PdfItem> item in Elements)
            {
                if (data != null && item.Key == "/Length")
                    continue;
                writer.WriteRaw(new PdfName(item.Key).ToString());
                writer.WriteRaw(" ");
                item.Value.WriteObject(writer);
            }
            if (data != null)
                writer.WriteRaw("/Length " + data.Length);
            writer.WriteRaw(">>");
            if (data != null)
            {
                writer.WriteRaw("\nstream\n");
                writer.WriteRaw(data);
                writer.WriteRaw("\nendstream");
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("<<");
            foreach (KeyValuePair<string, PdfItem> item in Elements)
                sb.Append(new PdfName(item.Key)).Append(' ').Append(item.Value).Append(' ');
            sb.Append(">>");
            if (Stream != null)
                sb.Append(" stream(").Append(Stream.Value.Length).Append(" bytes)");
            return sb.ToString();
        }
    }

    /// <summary>
    /// The entries of a PdfDictionary. Indirect objects given as values are stored as their
    /// references; the getters resolve references.
    /// </summary>
    public sealed class DictionaryElements : IEnumerable<KeyValuePair<string, PdfItem>>
    {
        private readonly Dictionary<string, PdfItem> _elements = new Dictionary<string, PdfItem>();

        public int Count
        {
            get { return _elements.Count; }
        }

        /// <summary>
        /// Gets the stored item (a reference stays a reference), null when absent.
        /// </summary>
        public PdfItem this[string key]
        {
            get
            {
                PdfItem item;
                _elements.TryGetValue(key, out item);
                return item;
            }
            set
            {
                _elements[key] = AsValue(value);
            }
        }

        public void Add(string key, PdfItem item)
        {
            _elements.Add(key, AsValue(item));
        }

        public void Add(KeyValuePair<string, PdfItem> item)
        {
            Add(item.Key, item.Value);
        }

        public bool ContainsKey(string key)
        {
            return _elements.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return _elements.Remove(key);
        }

        public void Clear()
        {
            _elements.Clear();
        }

        /// <summary>
        /// Gets the item with a reference followed to its object (a plain value of an indirect
        /// object is given itself).
        /// </summary>
        public PdfItem GetObject(string key)
        {
            return Resolve(this[key]);
        }

        public PdfDictionary GetDictionary(string key)
        {
            return GetObject(key) as PdfDictionary;
        }

        public PdfArray GetArray(string key)
        {
            return GetObject(key) as PdfArray;
        }

        public int GetInteger(string key)
        {
            PdfItem item = GetObject(key);
            if (item is PdfInteger)
                return ((PdfInteger)item).Value;
            if (item is PdfUInteger)
                return (int)((PdfUInteger)item).Value;
            if (item is PdfReal)
                return (int)((PdfReal)item).Value;
            return 0;
        }

        public bool GetBoolean(string key)
        {
            PdfBoolean item = GetObject(key) as PdfBoolean;
            return item != null && item.Value;
        }

        /// <summary>
        /// Gets a string entry's bytes one char per byte, or a name with its slash; "" when absent.
        /// </summary>
        public string GetString(string key)
        {
            PdfItem item = GetObject(key);
            if (item is PdfString)
                return ((PdfString)item).Value;
            if (item is PdfName)
                return ((PdfName)item).Value;
            return "";
        }

        /// <summary>
        /// Gets a name with its slash ("/FlateDecode"), "" when absent.
        /// </summary>
        public string GetName(string key)
        {
            PdfName item = GetObject(key) as PdfName;
            return item == null ? "" : item.Value;
        }

        /// <summary>
        /// Gets the bytes of a string entry as stored, null when the entry is not a string.
        /// </summary>
        public byte[] GetEncryptedValue(string key)
        {
            PdfString item = GetObject(key) as PdfString;
            return item == null ? null : item.EncryptionValue;
        }

        public void SetInteger(string key, int value)
        {
            this[key] = new PdfInteger(value);
        }

        public void SetBoolean(string key, bool value)
        {
            this[key] = new PdfBoolean(value);
        }

        public void SetString(string key, string value)
        {
            this[key] = new PdfString(value);
        }

        public void SetName(string key, string value)
        {
            this[key] = new PdfName(value);
        }

        public IEnumerator<KeyValuePair<string, PdfItem>> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// An indirect object is stored as its reference.
        /// </summary>
        internal static PdfItem AsValue(PdfItem item)
        {
            PdfObject obj = item as PdfObject;
            if (obj != null && obj.Reference != null)
                return obj.Reference;
            return item;
        }

        /// <summary>
        /// Follows a reference to its object, or to the value an indirect plain value holds.
        /// </summary>
        internal static PdfItem Resolve(PdfItem item)
        {
            PdfReference reference = item as PdfReference;
            if (reference != null)
                item = reference.Value;
            PdfValueObject value = item as PdfValueObject;
            return value != null ? value.Value : item;
        }
    }
}
