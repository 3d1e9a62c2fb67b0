/*
 * Loads a whole PDF file into memory and builds a PdfDocument from it. Read follows the
 * cross-reference chain from the last startxref into _entries (object number to location) and the
 * merged _trailer, then parses every object stored at a file offset; any exception there discards
 * that work and Reconstruct rebuilds both by scanning the bytes. Decryption must come before
 * ReadObjectStreams, because object streams are decrypted as a whole before being split.
 * Afterwards the catalog, form and page tree dictionaries are replaced by their typed classes and
 * the pages are flattened into the document's page list with inherited attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using PdfEdit.Pdf.AcroForms;
using PdfEdit.Pdf.Advanced;
using PdfEdit.Pdf.Internal;
using PdfEdit.Pdf.Security;

namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Reads a PDF file whole into a PdfDocument: classic cross-reference tables and xref
    /// streams, incremental updates (/Prev), object streams. A file whose cross-reference data is
    /// damaged is read by scanning it for "n g obj". Every failure is a PdfReaderException.
    /// </summary>
    public sealed class PdfReader
    {
        // Cross-reference entry: type 1 = at Offset, type 2 = object Index in object stream Stream.
        private struct Entry
        {
            public int Type;
            public int Offset;
            /// <summary>
            /// Object number of the containing object stream; it is looked up with generation 0.
            /// </summary>
            public int Stream;
            public int Index;
        }

        /// <summary>
        /// The whole file; the shared lexer and the separate lexers in ResolveLength all read these
        /// bytes.
        /// </summary>
        private readonly byte[] _data;
        private readonly PdfDocument _document;
        private readonly Lexer _lexer;
        private readonly Parser _parser;
        /// <summary>
        /// Object number to location; the first writer wins, and object 0 is never stored.
        /// </summary>
        private readonly Dictionary<int, Entry> _entries = new Dictionary<int, Entry>();
        /// <summary>
        /// Merged trailer of all sections, separate from the document's trailer; only some keys are
        /// copied over at the end of Read.
        /// </summary>
        private readonly PdfDictionary _trailer;
        /// <summary>
        /// Set by Reconstruct; ReadObjectStreams then also takes objects from object streams the
        /// table never named.
        /// </summary>
        private bool _reconstructed;

        private PdfReader(byte[] data, PdfDocumentOpenMode openMode)
        {
            _data = data;
            _document = new PdfDocument(openMode);
            _lexer = new Lexer(data);
            // The shared parser resolves an indirect /Length through ResolveLength.
            _parser = new Parser(_document, _lexer, ResolveLength);
            _trailer = new PdfDictionary(_document);
        }

        public static PdfDocument Open(string path, PdfDocumentOpenMode openMode)
        {
            return Open(path, null, openMode);
        }

        public static PdfDocument Open(string path, string password, PdfDocumentOpenMode openMode)
        {
            if (!File.Exists(path))
                throw new PdfReaderException(string.Format("The file '{0}' does not exist.", path));
            try
            {
                return Open(File.ReadAllBytes(path), password, openMode);
            }
            catch (PdfReaderException ex)
            {
                // The message gains the path; the original exception is kept as the inner one.
                throw new PdfReaderException(string.Format("Cannot read '{0}': {1}", path, ex.Message), ex);
            }
        }

        public static PdfDocument Open(Stream stream, PdfDocumentOpenMode openMode)
        {
            MemoryStream memory = new MemoryStream();
            // Copies from the stream's current position to its end.
            stream.CopyTo(memory);
            return Open(memory.ToArray(), null, openMode);
        }

        private static PdfDocument Open(byte[] data, string password, PdfDocumentOpenMode openMode)
        {
            // The first "%PDF-" must start within bytes 0 to 1024; a header at 1025 is rejected.
            int header = Parser.IndexOf(data, "%PDF-", 0);
            if (header < 0 || header > 1024)
                throw new PdfReaderException("it is not a PDF file (no %PDF- header).");
            try
            {
                return new PdfReader(data, openMode).Read(password);
            }
            catch (PdfReaderException)
            {
                // Reader errors pass unchanged; any other exception is wrapped, so callers only
                // see PdfReaderException.
                throw;
            }
            catch (Exception ex)
            {
                throw new PdfReaderException("the file is damaged (" + ex.Message + ").", ex);
            }
        }

        private PdfDocument Read(string password)
        {
            try
            {
                ReadCrossReferences(FindStartXRef(), new HashSet<int>());
                if (_trailer.Elements["/Root"] == null)
                    throw new PdfReaderException("no /Root in the trailer.");
                // Parsing every offset here makes a wrong offset surface as an exception, which
                // leads to reconstruction.
                ReadObjects();
            }
            catch (Exception)
            {
                // Any failure, even after some objects were parsed, falls back to the scan;
                // references parsed so far stay in the table and are overwritten where Reconstruct
                // parses them again.
                Reconstruct();
            }
            // Must run before ReadObjectStreams, which expects decrypted stream data.
            Decrypt(password);
            ReadObjectStreams();

            PdfTrailer trailer = _document._trailer;
            // Only these four keys reach the document's trailer; /Size, /Prev and the like stay
            // behind.
            foreach (string key in new[] { "/Root", "/Info", "/ID", "/Encrypt" })
            {
                if (_trailer.Elements[key] != null)
                    trailer.Elements[key] = _trailer.Elements[key];
            }
            PdfDictionary root = trailer.Elements.GetDictionary("/Root");
            if (root == null)
                root = FindCatalog();
            if (root == null)
                throw new PdfReaderException("no document catalog (/Root) found.");
            // The reference now points at the PdfCatalog, so anything resolving it gets the typed
            // object.
            PdfCatalog catalog = Retype(root, d => new PdfCatalog(d));
            trailer.Elements["/Root"] = catalog;
            PdfDictionary acroForm = catalog.Elements.GetDictionary("/AcroForm");
            if (acroForm != null)
                catalog.AcroForm = Retype(acroForm, d => new PdfAcroForm(d));

            PdfDictionary pagesRoot = catalog.Elements.GetDictionary("/Pages");
            if (pagesRoot == null)
                throw new PdfReaderException("the catalog has no /Pages.");
            PdfPages pages = Retype(pagesRoot, d => new PdfPages(d));
            catalog.Elements["/Pages"] = pages;
            // The walk starts with no inherited attributes and an empty visited set.
            AddPages(pages, pages, new PdfDictionary(), new HashSet<PdfDictionary>());
            _document.SetCatalog(catalog, pages);
            return _document;
        }

        /// <summary>
        /// The offset after the last "startxref".
        /// </summary>
        private int FindStartXRef()
        {
            // Backward scan from the last place nine bytes fit, so the last "startxref" is found
            // first; the 's' and 't' test avoids a full compare at most bytes.
            for (int i = _data.Length - 9; i >= 0; i--)
            {
                if (_data[i] == 's' && _data[i + 1] == 't' && Parser.IndexOf(_data, "startxref", i) == i)
                {
                    _lexer.Position = i + 9;
                    // If the last "startxref" is not followed by an integer, no earlier one is
                    // tried.
                    if (_lexer.ScanNextToken() != Symbol.Integer)
                        break;
                    return int.Parse(_lexer.Token, CultureInfo.InvariantCulture);
                }
            }
            throw new PdfReaderException("no startxref found.");
        }

        /// <summary>
        /// Reads the cross-reference section at offset and those before it (/XRefStm, /Prev).
        /// Entries already known (from newer sections) win; free entries are not recorded.
        /// </summary>
        private void ReadCrossReferences(int offset, HashSet<int> visited)
        {
            // Each offset is read once, so a /Prev or /XRefStm loop ends.
            if (!visited.Add(offset))
                return;
            _lexer.Position = offset;
            PdfDictionary trailer;
            // The "xref" keyword means a classic table; otherwise an xref stream object must stand
            // at the offset.
            if (_lexer.ScanNextToken() == Symbol.XRef)
            {
                while (true)
                {
                    Symbol symbol = _lexer.ScanNextToken();
                    if (symbol == Symbol.Trailer)
                        break;
                    if (symbol != Symbol.Integer)
                        throw new PdfReaderException("damaged cross-reference table.");
                    // Subsection header "first count"; e.g. "10 3" covers objects 10 to 12.
                    int first = int.Parse(_lexer.Token, CultureInfo.InvariantCulture);
                    _lexer.ScanNextToken();
                    int count = int.Parse(_lexer.Token, CultureInfo.InvariantCulture);
                    for (int i = 0; i < count; i++)
                    {
                        // Each row is "offset generation n|f"; the generation is skipped.
                        _lexer.ScanNextToken();
                        int position = int.Parse(_lexer.Token, CultureInfo.InvariantCulture);
                        _lexer.ScanNextToken();
                        _lexer.ScanNextToken();
                        // Only in-use entries are kept; because newer sections are read first, an
                        // entry already present is not replaced.
                        if (_lexer.Token == "n" && !_entries.ContainsKey(first + i) && first + i > 0)
                            _entries.Add(first + i, new Entry { Type = 1, Offset = position });
                    }
                }
                trailer = _parser.ReadValue() as PdfDictionary;
                if (trailer == null)
                    throw new PdfReaderException("damaged trailer.");
                if (trailer.Elements.ContainsKey("/XRefStm"))
                    ReadCrossReferences(trailer.Elements.GetInteger("/XRefStm"), visited);
            }
            else
            {
                PdfObjectID id;
                trailer = _parser.ReadIndirectObject(offset, out id) as PdfDictionary;
                if (trailer == null || trailer.Stream == null || trailer.Elements.GetName("/Type") != "/XRef")
                    throw new PdfReaderException("no cross-reference data at startxref.");
                ReadXRefStream(trailer);
            }

            // Keys already present from newer sections are kept; older trailers only fill gaps.
            foreach (KeyValuePair<string, PdfItem> item in trailer.Elements)
            {
                if (!_trailer.Elements.ContainsKey(item.Key))
                    _trailer.Elements.Add(item.Key, item.Value);
            }
            if (trailer.Elements.ContainsKey("/Prev"))
                ReadCrossReferences(trailer.Elements.GetInteger("/Prev"), visited);
        }

        private void ReadXRefStream(PdfDictionary xref)
        {
            byte[] data = Filtering.Decode(xref, xref.Stream.Value);
            PdfArray w = xref.Elements.GetArray("/W");
            // /W gives three field widths; a missing or non-integer first width counts as 0,
            // meaning every row has type 1. With [1 2 1] each row is 4 bytes.
            int[] widths = { w.Elements.GetObject(0) is PdfInteger ? (int)w.Elements.GetReal(0) : 0, (int)w.Elements.GetReal(1), (int)w.Elements.GetReal(2) };
            PdfArray index = xref.Elements.GetArray("/Index");
            List<int> sections = new List<int>();
            // Without /Index there is one subsection, objects 0 to /Size - 1.
            if (index == null)
            {
                sections.Add(0);
                sections.Add(xref.Elements.GetInteger("/Size"));
            }
            else
            {
                // /Index is read as pairs (first, count); a trailing odd element is ignored.
                for (int i = 0; i + 1 < index.Elements.Count; i += 2)
                {
                    sections.Add((int)index.Elements.GetReal(i));
                    sections.Add((int)index.Elements.GetReal(i + 1));
                }
            }
            int rowLength = widths[0] + widths[1] + widths[2];
            int position = 0;
            for (int s = 0; s < sections.Count; s += 2)
            {
                // Rows stop at the end of the data even if the counts promise more.
                for (int i = 0; i < sections[s + 1] && position + rowLength <= data.Length; i++)
                {
                    // E.g. with W [1 2 1], row bytes 01 00 1F 00 give type 1, offset 0x001F = 31,
                    // third field 0.
                    int type = widths[0] == 0 ? 1 : (int)ReadField(data, position, widths[0]);
                    long field2 = ReadField(data, position + widths[0], widths[1]);
                    long field3 = ReadField(data, position + widths[0] + widths[1], widths[2]);
                    position += rowLength;
                    int number = sections[s] + i;
                    // Object 0 and numbers already known are skipped; free rows (type 0) and
                    // unknown types record nothing.
                    if (number == 0 || _entries.ContainsKey(number))
                        continue;
                    if (type == 1)
                        _entries.Add(number, new Entry { Type = 1, Offset = (int)field2 });
                    else if (type == 2)
                        _entries.Add(number, new Entry { Type = 2, Stream = (int)field2, Index = (int)field3 });
                }
            }
        }

        /// <summary>
        /// Big-endian unsigned field; a width of 0 gives 0.
        /// </summary>
        private static long ReadField(byte[] data, int position, int width)
        {
            long value = 0;
            for (int i = 0; i < width; i++)
                value = (value << 8) | data[position + i];
            return value;
        }

        /// <summary>
        /// Parses every object stored at a file offset.
        /// </summary>
        private void ReadObjects()
        {
            List<int> numbers = new List<int>(_entries.Keys);
            // Objects are parsed in ascending number order.
            numbers.Sort();
            foreach (int number in numbers)
            {
                Entry entry = _entries[number];
                if (entry.Type != 1)
                    continue;
                PdfReference reference = Parse(entry.Offset);
                // The header at the offset must carry the table's object number; a mismatch throws
                // and so triggers reconstruction.
                if (reference.ObjectID.ObjectNumber != number)
                    throw new PdfReaderException(string.Format("object {0} is not at its cross-reference offset.", number));
            }
        }

        /// <summary>
        /// Parses the object at offset and links it and its reference both ways, recording the
        /// offset.
        /// </summary>
        private PdfReference Parse(int offset)
        {
            PdfObjectID id;
            PdfObject value = _parser.ReadIndirectObject(offset, out id);
            PdfReference reference = _document._irefTable.GetReference(id);
            reference.Value = value;
            reference.Position = offset;
            value.Reference = reference;
            return reference;
        }

        /// <summary>
        /// Gives the value of an indirect /Length, read on its own when not yet parsed.
        /// </summary>
        private int ResolveLength(PdfReference reference)
        {
            // Not parsed yet: read the length object with its own Lexer and Parser, so the shared
            // lexer's position inside the current stream is not disturbed.
            if (reference.Value == null)
            {
                Entry entry;
                // An object in an object stream or not in the table gives -1, so the parser
                // searches for "endstream".
                if (!_entries.TryGetValue(reference.ObjectID.ObjectNumber, out entry) || entry.Type != 1)
                    return -1;
                try
                {
                    Lexer lexer = new Lexer(_data);
                    PdfObjectID id;
                    // The nested parser's callback always gives -1, so resolving a length never
                    // recurses.
                    PdfObject value = new Parser(_document, lexer, r => -1).ReadIndirectObject(entry.Offset, out id);
                    PdfValueObject length = value as PdfValueObject;
                    // Only a wrapped integer counts as a length.
                    return length != null && length.Value is PdfInteger ? ((PdfInteger)length.Value).Value : -1;
                }
                catch (PdfReaderException)
                {
                    return -1;
                }
            }
            PdfValueObject known = reference.Value as PdfValueObject;
            return known != null && known.Value is PdfInteger ? ((PdfInteger)known.Value).Value : -1;
        }

        /// <summary>
        /// Rebuilds the table by scanning the file for "n g obj" (a later one wins) and the
        /// trailer from every "trailer" dictionary and xref stream, the last first.
        /// </summary>
        private void Reconstruct()
        {
            _reconstructed = true;
            // Cross-reference and trailer data is thrown away; the document's reference table is
            // not cleared.
            _entries.Clear();
            _trailer.Elements.Clear();
            // Match positions in this text are used directly as byte offsets.
            string text = PdfEncoders.RawEncoding.GetString(_data);
            // A number not preceded by a digit, PDF white space, a second number, then "obj" not
            // followed by a letter; e.g. "12 0 obj" at byte 500 gives object 12 at offset 500. A
            // later match overwrites an earlier one; 0 and numbers too large for int are skipped.
            foreach (Match match in Regex.Matches(text, @"(?<![0-9])(\d+)[\x00\t\n\f\r ]+(\d+)[\x00\t\n\f\r ]+obj(?![A-Za-z])"))
            {
                int number;
                if (int.TryParse(match.Groups[1].Value, out number) && number > 0)
                    _entries[number] = new Entry { Type = 1, Offset = match.Index };
            }
            List<PdfDictionary> trailers = new List<PdfDictionary>();
            foreach (Match match in Regex.Matches(text, @"trailer[\x00\t\n\f\r ]*<<"))
            {
                // The dictionary is read from just after the 7 letters of "trailer"; one that
                // fails to parse is skipped.
                _lexer.Position = match.Index + 7;
                try
                {
                    PdfDictionary trailer = _parser.ReadValue() as PdfDictionary;
                    if (trailer != null)
                        trailers.Add(trailer);
                }
                catch (PdfReaderException)
                {
                }
            }
            // Every object found is parsed, failures are ignored, and xref stream dictionaries
            // join the trailer list after all classic trailers.
            foreach (Entry entry in _entries.Values)
            {
                try
                {
                    PdfReference reference = Parse(entry.Offset);
                    PdfDictionary dict = reference.Value as PdfDictionary;
                    if (dict != null && dict.Elements.GetName("/Type") == "/XRef")
                        trailers.Add(dict);
                }
                catch (PdfReaderException)
                {
                }
            }
            // The list is walked from its end, so for each key the last added dictionary wins;
            // xref stream dictionaries take precedence over classic trailers, and a later trailer
            // in the file over an earlier one.
            for (int i = trailers.Count - 1; i >= 0; i--)
            {
                foreach (KeyValuePair<string, PdfItem> item in trailers[i].Elements)
                {
                    if (!_trailer.Elements.ContainsKey(item.Key))
                        _trailer.Elements.Add(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Takes the objects out of the object streams: those the table points to, or after a
        /// reconstruction every one not otherwise known.
        /// </summary>
        private void ReadObjectStreams()
        {
            // Groups the objects the table assigns to each object stream, keyed by the stream's
            // object number.
            Dictionary<int, List<int>> wanted = new Dictionary<int, List<int>>();
            foreach (KeyValuePair<int, Entry> entry in _entries)
            {
                if (entry.Value.Type != 2)
                    continue;
                if (!wanted.ContainsKey(entry.Value.Stream))
                    wanted.Add(entry.Value.Stream, new List<int>());
                wanted[entry.Value.Stream].Add(entry.Key);
            }
            // After reconstruction the table holds only offsets, so every /ObjStm found is added
            // with a null list, meaning "any object not already known".
            if (_reconstructed)
            {
                foreach (PdfReference reference in new List<PdfReference>(_document._irefTable.References))
                {
                    PdfDictionary dict = reference.Value as PdfDictionary;
                    if (dict != null && dict.Stream != null && dict.Elements.GetName("/Type") == "/ObjStm" && !wanted.ContainsKey(reference.ObjectID.ObjectNumber))
                        wanted.Add(reference.ObjectID.ObjectNumber, null);
                }
            }

            foreach (KeyValuePair<int, List<int>> objectStream in wanted)
            {
                // The object stream must already have been parsed from its file offset; otherwise
                // reading stops with an error.
                PdfDictionary stream = _document._irefTable.GetReference(new PdfObjectID(objectStream.Key, 0)).Value as PdfDictionary;
                if (stream == null || stream.Stream == null)
                    throw new PdfReaderException(string.Format("object stream {0} is missing.", objectStream.Key));
                byte[] data = Filtering.Decode(stream, stream.Stream.Value);
                Lexer lexer = new Lexer(data);
                Parser parser = new Parser(_document, lexer, r => -1);
                // The decoded data starts with /N pairs "number offset"; the offsets count from
                // /First.
                int count = stream.Elements.GetInteger("/N");
                int first = stream.Elements.GetInteger("/First");
                int[] numbers = new int[count];
                int[] offsets = new int[count];
                for (int i = 0; i < count; i++)
                {
                    lexer.ScanNextToken();
                    numbers[i] = int.Parse(lexer.Token, CultureInfo.InvariantCulture);
                    lexer.ScanNextToken();
                    offsets[i] = int.Parse(lexer.Token, CultureInfo.InvariantCulture);
                }
                for (int i = 0; i < count; i++)
                {
                    PdfReference reference = _document._irefTable.GetReference(new PdfObjectID(numbers[i], 0));
                    // With a null list an object that already has a value is kept; otherwise only
                    // objects the table places in this stream are taken.
                    if (objectStream.Value == null ? reference.Value != null : !objectStream.Value.Contains(numbers[i]))
                        continue;
                    // E.g. /First 20 and offset 15 put the value at byte 35 of the decoded data.
                    lexer.Position = first + offsets[i];
                    PdfItem value = parser.ReadValue();
                    // Wrapped like in Parser.ReadIndirectObject, then linked to the generation-0
                    // reference.
                    PdfObject obj = value as PdfObject ?? new PdfValueObject(_document, value);
                    reference.Value = obj;
                    obj.Reference = reference;
                }
            }
        }

        private PdfDictionary FindCatalog()
        {
            // The first catalog in the table's order is returned.
            foreach (PdfReference reference in _document._irefTable.References)
            {
                PdfDictionary dict = reference.Value as PdfDictionary;
                if (dict != null && dict.Elements.GetName("/Type") == "/Catalog")
                    return dict;
            }
            return null;
        }

        /// <summary>
        /// Replaces dict by a copy of the given type, which takes over its reference.
        /// </summary>
        private T Retype<T>(PdfDictionary dict, Func<PdfDictionary, T> create) where T : PdfDictionary
        {
            if (dict is T)
                return (T)dict;
            T result = create(dict);
            // The typed copy takes over the reference, so anything resolving that reference gets
            // the new object.
            if (dict.Reference != null)
            {
                result.Reference = dict.Reference;
                dict.Reference.Value = result;
            }
            else
            {
                _document._irefTable.Add(result);
            }
            return result;
        }

        /// <summary>
        /// Adds the pages under node in order, each carrying the attributes it inherits.
        /// </summary>
        private void AddPages(PdfPages pages, PdfDictionary node, PdfDictionary inherited, HashSet<PdfDictionary> visited)
        {
            // A node seen before is skipped, which stops cycles in /Kids.
            if (!visited.Add(node))
                return;
            PdfDictionary attributes = new PdfDictionary(inherited);
            // Only these four keys are inherited; a node's own values replace what it inherits for
            // its subtree.
            foreach (string key in new[] { "/MediaBox", "/CropBox", "/Resources", "/Rotate" })
            {
                if (node.Elements[key] != null)
                    attributes.Elements[key] = node.Elements[key];
            }
            PdfArray kids = node.Elements.GetArray("/Kids");
            if (kids == null)
                return;
            for (int i = 0; i < kids.Elements.Count; i++)
            {
                PdfDictionary kid = kids.Elements.GetObject(i) as PdfDictionary;
                if (kid == null)
                    continue;
                // A kid with /Kids or /Type /Pages is treated as an intermediate node and walked
                // recursively.
                if (kid.Elements.ContainsKey("/Kids") || kid.Elements.GetName("/Type") == "/Pages")
                {
                    AddPages(pages, kid, attributes, visited);
                    continue;
                }
                // A page reached twice is added once.
                if (!visited.Add(kid))
                    continue;
                PdfPage page = Retype(kid, d => new PdfPage(d));
                // Inherited attributes fill only keys the page lacks; e.g. a page without
                // /MediaBox gets the nearest ancestor's.
                foreach (KeyValuePair<string, PdfItem> item in attributes.Elements)
                {
                    if (!page.Elements.ContainsKey(item.Key))
                        page.Elements.Add(item.Key, item.Value);
                }
                // Pages are added depth-first, in /Kids order.
                pages.Add(page);
            }
        }

        /// <summary>
        /// For an encrypted file: the standard security handler takes the place of the /Encrypt
        /// dictionary (keeping its object number), checks the password, and decrypts the strings
        /// and streams of every object read so far. Object streams are decrypted as a whole here,
        /// before ReadObjectStreams takes them apart.
        /// </summary>
        private void Decrypt(string password)
        {
            PdfDictionary encrypt = _trailer.Elements.GetDictionary("/Encrypt");
            if (encrypt == null)
                return;
            if (_trailer.Elements["/ID"] != null)
                _document._trailer.Elements["/ID"] = _trailer.Elements["/ID"];
            PdfStandardSecurityHandler handler = new PdfStandardSecurityHandler(encrypt);
            // Only an indirect /Encrypt has its reference pointed at the handler.
            PdfReference reference = _trailer.Elements["/Encrypt"] as PdfReference;
            if (reference != null)
            {
                reference.Value = handler;
                handler.Reference = reference;
            }
            PasswordValidity validity = handler.ValidatePassword(password);
            if (validity == PasswordValidity.Invalid)
                throw new PdfReaderException(string.IsNullOrEmpty(password) ? "the document is encrypted; a password is needed to open it." : "the password is not correct.");
            handler.PreserveEncryptionDetails(password, validity);
            _document._securityHandler = handler;
            _document._securitySettings.PdfDocumentEncryptionAlgorithm = handler.EncryptionAlgorithm;

            // A string or stream filter of Identity turns off decryption of strings or streams.
            bool strings = handler.Elements.GetName(Keys.StrF) != Keys.Identity;
            bool streams = handler.Elements.GetName(Keys.StmF) != Keys.Identity;
            foreach (PdfReference item in _document._irefTable.References)
            {
                PdfDictionary dict = item.Value as PdfDictionary;
                // Skipped: references with no value, the handler itself, xref streams, and
                // metadata that PdfWriter.IsPlainMetadata reports as plain.
                if (item.Value == null || item.Value == handler || (dict != null && dict.Elements.GetName("/Type") == "/XRef") || PdfWriter.IsPlainMetadata(item.Value, handler))
                    continue;
                // Every nested string and stream is keyed with the enclosing object's number and
                // generation.
                DecryptItem(item.Value, handler, item.ObjectID.ObjectNumber, item.ObjectID.GenerationNumber, strings, streams);
            }
        }

        /// <summary>
        /// Decrypts the strings and the stream in item, leaving out a signature's /Contents and
        /// streams with their own /Crypt filter.
        /// </summary>
        private static void DecryptItem(PdfItem item, PdfStandardSecurityHandler handler, int number, int generation, bool strings, bool streams)
        {
            PdfString text = item as PdfString;
            if (text != null && strings)
                text.EncryptionValue = handler.DecryptBytes(text.EncryptionValue, number, generation);
            PdfValueObject value = item as PdfValueObject;
            if (value != null)
                DecryptItem(value.Value, handler, number, generation, strings, streams);
            PdfArray array = item as PdfArray;
            if (array != null)
            {
                foreach (PdfItem element in array.Elements)
                    DecryptItem(element, handler, number, generation, strings, streams);
            }
            PdfDictionary dict = item as PdfDictionary;
            if (dict == null)
                return;
            // A dictionary counts as a signature by /Type /Sig or a /ByteRange entry; its
            // /Contents is left untouched.
            bool signature = dict.Elements.GetName("/Type") == "/Sig" || dict.Elements["/ByteRange"] != null;
            foreach (KeyValuePair<string, PdfItem> entry in dict.Elements)
            {
                if (!(signature && entry.Key == "/Contents"))
                    DecryptItem(entry.Value, handler, number, generation, strings, streams);
            }
            // The string form of /Filter is tested, so a /Crypt name anywhere in it, also inside
            // an array, keeps the stream as stored.
            if (dict.Stream != null && streams && !Convert.ToString(dict.Elements.GetObject("/Filter")).Contains("/Crypt"))
                dict.Stream.Value = handler.DecryptBytes(dict.Stream.Value, number, generation);
        }
    }
}
