using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PdfEdit.Pdf.Advanced;
using PdfEdit.Pdf.Internal;
using PdfEdit.Pdf.Security;

namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Writes a document: every object reachable from the trailer, numbered anew from 1, then a
    /// classic cross-reference table and the trailer.
    /// </summary>
    internal sealed class PdfWriter
    {
        private readonly Stream _stream;
        private readonly PdfDocument _document;
        private readonly Dictionary<PdfObject, int> _numbers = new Dictionary<PdfObject, int>();
        private readonly List<PdfObject> _objects = new List<PdfObject>();
        private long _position;

        public PdfWriter(Stream stream, PdfDocument document)
        {
            _stream = stream;
            _document = document;
        }

        /// <summary>
        /// Number of the indirect object being written.
        /// </summary>
        internal int CurrentObjectNumber { get; private set; }

        /// <summary>
        /// Encrypts the strings and streams written while set; null for an unencrypted file.
        /// </summary>
        internal PdfStandardSecurityHandler SecurityHandler { get; set; }

        public void Write()
        {
            PdfTrailer source = _document._trailer;
            PdfDictionary trailer = new PdfDictionary();
            foreach (string key in new[] { "/Root", "/Info", "/ID", "/Encrypt" })
            {
                if (source.Elements[key] != null)
                    trailer.Elements[key] = source.Elements[key];
            }
            Number(trailer);
            PdfStandardSecurityHandler handler = trailer.Elements["/Encrypt"] != null ? _document.SecurityHandler : null;

            WriteRaw("%PDF-1.7\n%\u00E2\u00E3\u00CF\u00D3\n");
            long[] offsets = new long[_objects.Count];
            for (int i = 0; i < _objects.Count; i++)
            {
                offsets[i] = _position;
                CurrentObjectNumber = i + 1;
                WriteRaw(CurrentObjectNumber.ToString(CultureInfo.InvariantCulture) + " 0 obj\n");
                SecurityHandler = handler == null || IsPlainMetadata(_objects[i], handler) ? null : handler;
                if (SecurityHandler != null)
                    SecurityHandler.SetHashKeyForCurrentObject(CurrentObjectNumber, 0);
                _objects[i].WriteObject(this);
                WriteRaw("\nendobj\n");
            }

            SecurityHandler = null;
            long xref = _position;
            WriteRaw("xref\n0 " + (_objects.Count + 1) + "\n0000000000 65535 f\r\n");
            foreach (long offset in offsets)
                WriteRaw(offset.ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n\r\n");
            trailer.Elements.SetInteger("/Size", _objects.Count + 1);
            WriteRaw("trailer\n");
            trailer.WriteObject(this);
            WriteRaw("\nstartxref\n" + xref.ToString(CultureInfo.InvariantCulture) + "\n%%EOF\n");
            _stream.Flush();
        }

        /// <summary>
        /// Gives every indirect object reachable from item a number, in the order first met.
        /// </summary>
        private void Number(PdfItem root)
        {
            Queue<PdfItem> queue = new Queue<PdfItem>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                PdfItem item = queue.Dequeue();
                PdfReference reference = item as PdfReference;
                if (reference != null)
                {
                    if (reference.Value == null || _numbers.ContainsKey(reference.Value))
                        continue;
                    _objects.Add(reference.Value);
                    _numbers.Add(reference.Value, _objects.Count);
                    item = reference.Value;
                }
                PdfDictionary dict = item as PdfDictionary;
                if (dict != null)
                {
                    foreach (KeyValuePair<string, PdfItem> entry in dict.Elements)
                        queue.Enqueue(entry.Value);
                }
                PdfArray array = item as PdfArray;
                if (array != null)
                {
                    foreach (PdfItem element in array.Elements)
                        queue.Enqueue(element);
                }
                PdfValueObject value = item as PdfValueObject;
                if (value != null)
                    queue.Enqueue(value.Value);
            }
        }

        internal void WriteRaw(string text)
        {
            WriteRaw(PdfEncoders.RawEncoding.GetBytes(text));
        }

        internal void WriteRaw(byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
            _position += bytes.Length;
        }

        internal void WriteReference(PdfReference reference)
        {
            int number;
            if (reference.Value != null && _numbers.TryGetValue(reference.Value, out number))
                WriteRaw(number.ToString(CultureInfo.InvariantCulture) + " 0 R");
            else
                WriteRaw("null");
        }

        /// <summary>
        /// Writes a string's bytes as a literal or hex string.
        /// </summary>
        internal void WriteString(byte[] value, bool hex)
        {
            if (SecurityHandler != null)
                value = SecurityHandler.EncryptBytes((byte[])value.Clone());
            WriteRaw(FormatString(value, hex));
        }

        /// <summary>
        /// The metadata stream stays unencrypted when the handler says so (/EncryptMetadata false).
        /// </summary>
        internal static bool IsPlainMetadata(PdfObject obj, PdfStandardSecurityHandler handler)
        {
            PdfDictionary dict = obj as PdfDictionary;
            return !handler.EncryptionAlgorithm.EncryptMetaData && dict != null && dict.Stream != null && dict.Elements.GetName("/Type") == "/Metadata";
        }

        /// <summary>
        /// The bytes to write between "stream" and "endstream".
        /// </summary>
        internal byte[] PrepareStreamData(byte[] data)
        {
            if (SecurityHandler != null)
                return SecurityHandler.EncryptBytes((byte[])data.Clone());
            return data;
        }

        internal static byte[] FormatString(byte[] value, bool hex)
        {
            MemoryStream result = new MemoryStream(value.Length + 2);
            if (hex)
            {
                result.WriteByte((byte)'<');
                foreach (byte b in value)
                {
                    result.WriteByte((byte)"0123456789ABCDEF"[b >> 4]);
                    result.WriteByte((byte)"0123456789ABCDEF"[b & 15]);
                }
                result.WriteByte((byte)'>');
                return result.ToArray();
            }
            result.WriteByte((byte)'(');
            foreach (byte b in value)
            {
                switch (b)
                {
                    case (byte)'(':
                    case (byte)')':
                    case (byte)'\\':
                        result.WriteByte((byte)'\\');
                        result.WriteByte(b);
                        break;
                    case (byte)'\r':
                        result.WriteByte((byte)'\\');
                        result.WriteByte((byte)'r');
                        break;
                    case (byte)'\n':
                        result.WriteByte((byte)'\\');
                        result.WriteByte((byte)'n');
                        break;
                    default:
                        result.WriteByte(b);
                        break;
                }
            }
            result.WriteByte((byte)')');
            return result.ToArray();
        }
    }
}
