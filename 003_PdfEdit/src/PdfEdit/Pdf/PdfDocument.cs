using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CreateLibraryLicenseKey;
using PdfEdit.Pdf.Advanced;
using PdfEdit.Pdf.Internal;
using PdfEdit.Pdf.IO;
using PdfEdit.Pdf.Security;
using PdfEdit.Pdf.Signatures;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A PDF document: new, or read with PdfReader.Open. Pages of other documents are copied in
    /// with AddPage. Without a valid edit licence (SetLicenseInfo) Save puts a demo mark on each page.
    /// </summary>
    public sealed class PdfDocument
    {
        private const string DemoText = "PdfEdit DEMO";

        internal PdfCrossReferenceTable _irefTable;
        internal PdfTrailer _trailer;
        private PdfCatalog _catalog;
        private PdfPages _pages;
        private bool _isLicensed;
        private PdfDictionary _demoFont;
        private readonly HashSet<PdfPage> _demoMarkedPages = new HashSet<PdfPage>();
        internal PdfSecuritySettings _securitySettings;
        internal PdfStandardSecurityHandler _securityHandler;
        private PdfSignatureHandler _signatureHandler;

        // Per source document: source object -> its copy here, so objects shared by several
        // copied pages are copied once.
        private readonly Dictionary<PdfDocument, Dictionary<PdfObject, PdfObject>> _importedObjects = new Dictionary<PdfDocument, Dictionary<PdfObject, PdfObject>>();

        public PdfDocument()
        {
            _irefTable = new PdfCrossReferenceTable(this);
            _trailer = new PdfTrailer(this);
            _catalog = new PdfCatalog(this);
            _irefTable.Add(_catalog);
            _pages = new PdfPages(this);
            _irefTable.Add(_pages);
            _catalog.Elements["/Pages"] = _pages;
            _trailer.Elements["/Root"] = _catalog;
            Internals = new PdfInternals(this);
            _securitySettings = new PdfSecuritySettings(this);
        }

        /// <summary>
        /// An empty document for PdfReader, which fills the table and the trailer and then calls
        /// SetCatalog.
        /// </summary>
        internal PdfDocument(PdfDocumentOpenMode openMode)
        {
            _irefTable = new PdfCrossReferenceTable(this);
            _trailer = new PdfTrailer(this);
            Internals = new PdfInternals(this);
            OpenMode = openMode;
            _securitySettings = new PdfSecuritySettings(this);
        }

        internal PdfDocumentOpenMode OpenMode { get; }

        internal PdfInternals Internals { get; }

        internal PdfCatalog Catalog
        {
            get { return _catalog; }
        }

        public PdfPages Pages
        {
            get { return _pages; }
        }

        public int PageCount
        {
            get { return _pages.Count; }
        }

        /// <summary>
        /// The passwords, algorithm and permissions the document is saved with.
        /// </summary>
        public PdfSecuritySettings SecuritySettings
        {
            get { return _securitySettings; }
        }

        /// <summary>
        /// The standard security handler (the /Encrypt dictionary); null for a document that was
        /// not encrypted and has no password or permission set.
        /// </summary>
        public PdfStandardSecurityHandler SecurityHandler
        {
            get { return _securityHandler; }
        }

        internal void SetCatalog(PdfCatalog catalog, PdfPages pages)
        {
            _catalog = catalog;
            _pages = pages;
        }

        /// <summary>
        /// Decides through the edit licence whether Save leaves out the demo mark.
        /// </summary>
        public void SetLicenseInfo(string company, string key)
        {
            LicenseUtil.LicenseType type = LicenseUtil.GetLicenseType(company, key, true, DateTime.Now, LicenseUtil.LicenseType.ValidEdit);
            _isLicensed = type == LicenseUtil.LicenseType.ValidEdit || type == LicenseUtil.LicenseType.ValidFull;
        }

        /// <summary>
        /// True when the document has a signature field with a value.
        /// </summary>
        public bool IsSigned
        {
            get { return PdfSignatureHandler.HasSignature(this); }
        }

        /// <summary>
        /// Adds a signature field signed with the certificate; the signature itself is made over
        /// the saved file when the document is saved.
        /// </summary>
        public void SignWithCertificate(X509Certificate2 certificate, PdfSignatureOptions options)
        {
            _signatureHandler = new PdfSignatureHandler(this, certificate, options);
        }

        /// <summary>
        /// Adds a new empty A4 page at the end.
        /// </summary>
        public PdfPage AddPage()
        {
            return AddPage(new PdfPage(this));
        }

        /// <summary>
        /// Adds page at the end. A page of another document is copied with everything it refers to
        /// (other pages excepted); a page already in this document is added again as a copy that
        /// shares its content.
        /// </summary>
        public PdfPage AddPage(PdfPage page)
        {
            PdfPage result;
            if (page._document == null || (page._document == this && !_pages.Contains(page)))
            {
                result = page;
                result._document = this;
            }
            else if (page._document == this)
            {
                result = new PdfPage(page);
            }
            else
            {
                result = ImportPage(page);
            }
            _irefTable.Add(result);
            _pages.Add(result);
            return result;
        }

        private PdfPage ImportPage(PdfPage page)
        {
            Dictionary<PdfObject, PdfObject> map;
            if (!_importedObjects.TryGetValue(page._document, out map))
            {
                map = new Dictionary<PdfObject, PdfObject>();
                _importedObjects.Add(page._document, map);
            }

            PdfPage copy = new PdfPage(this);
            copy.Elements.Clear();
            _irefTable.Add(copy);
            if (!map.ContainsKey(page))
                map.Add(page, copy);
            foreach (KeyValuePair<string, PdfItem> item in page.Elements)
            {
                if (item.Key != "/Parent")
                    copy.Elements[item.Key] = ImportItem(item.Value, map);
            }
            copy.Elements.SetName("/Type", "/Page");
            return copy;
        }

        private PdfItem ImportItem(PdfItem item, Dictionary<PdfObject, PdfObject> map)
        {
            PdfReference reference = item as PdfReference;
            if (reference != null)
            {
                PdfObject source = reference.Value;
                if (source == null)
                    return PdfNull.Value;
                PdfObject target;
                if (map.TryGetValue(source, out target))
                    return target.Reference;
                // Other pages and the page tree are not copied along (links to them go to null).
                PdfDictionary dict = source as PdfDictionary;
                if (dict != null)
                {
                    string type = dict.Elements.GetName("/Type");
                    if (dict is PdfPage || dict is PdfPages || type == "/Page" || type == "/Pages")
                        return PdfNull.Value;
                }
                target = NewLike(source);
                _irefTable.Add(target);
                map.Add(source, target);
                CopyContent(source, target, map);
                return target.Reference;
            }
            if (item is PdfDictionary || item is PdfArray)
            {
                PdfObject target = NewLike((PdfObject)item);
                CopyContent((PdfObject)item, target, map);
                return target;
            }
            PdfString text = item as PdfString;
            if (text != null)
                return new PdfString(text.Value, text.Flags);
            return item;
        }

        private PdfObject NewLike(PdfObject source)
        {
            if (source is PdfArray)
                return new PdfArray(this);
            PdfValueObject value = source as PdfValueObject;
            if (value != null)
                return new PdfValueObject(this, value.Value);
            return new PdfDictionary(this);
        }

        private void CopyContent(PdfObject source, PdfObject target, Dictionary<PdfObject, PdfObject> map)
        {
            PdfArray array = source as PdfArray;
            if (array != null)
            {
                foreach (PdfItem item in array.Elements)
                    ((PdfArray)target).Elements.Add(ImportItem(item, map));
                return;
            }
            PdfDictionary dict = source as PdfDictionary;
            if (dict != null)
            {
                PdfDictionary copy = (PdfDictionary)target;
                foreach (KeyValuePair<string, PdfItem> item in dict.Elements)
                    copy.Elements[item.Key] = ImportItem(item.Value, map);
                if (dict.Stream != null)
                    copy.CreateStream(dict.Stream.Value);
            }
        }

        public void Save(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                Save(stream);
            }
        }

        public void Save(Stream stream)
        {
            PrepareForSave();
            if (_signatureHandler != null)
                _signatureHandler.Write(stream);
            else
                new PdfWriter(stream, this).Write();
        }

        /// <summary>
        /// Brings the page tree up to date, adds the demo marks when unlicensed, and makes the
        /// trailer /ID when the document has none.
        /// </summary>
        private void PrepareForSave()
        {
            if (!_isLicensed)
            {
                foreach (PdfPage page in _pages)
                {
                    if (_demoMarkedPages.Add(page))
                        AddDemoMark(page);
                }
            }
            _pages.UpdateKids();

            if (_trailer.Elements.GetArray("/ID") == null)
            {
                byte[] id;
                using (MD5 md5 = MD5.Create())
                {
                    id = md5.ComputeHash(Encoding.UTF8.GetBytes(Guid.NewGuid().ToString() + DateTime.Now.Ticks));
                }
                string first = PdfEncoders.RawEncoding.GetString(id);
                _trailer.Elements["/ID"] = new PdfArray(this, new PdfString(first, PdfStringFlags.HexLiteral), new PdfString(first, PdfStringFlags.HexLiteral));
            }
            PrepareEncryption();
        }

        /// <summary>
        /// With an algorithm other than None the handler computes its entries (after /ID, on
        /// which the keys depend) and the trailer's /Encrypt refers to it; else /Encrypt goes.
        /// </summary>
        private void PrepareEncryption()
        {
            _trailer.Elements.Remove("/Encrypt");
            EncryptionAlgorithmInfo algorithm = _securitySettings.PdfDocumentEncryptionAlgorithm;
            if (_securityHandler == null || algorithm == null || algorithm.Type == PdfDocumentSecurityLevel.None)
                return;
            _securityHandler.PrepareEncryption();
            _irefTable.Add(_securityHandler);
            _trailer.Elements["/Encrypt"] = _securityHandler;
        }

        /// <summary>
        /// Draws "PdfEdit DEMO" in red Helvetica near the lower left corner of the visible page.
        /// </summary>
        private void AddDemoMark(PdfPage page)
        {
            if (_demoFont == null)
            {
                _demoFont = new PdfDictionary(this);
                _demoFont.Elements.SetName("/Type", "/Font");
                _demoFont.Elements.SetName("/Subtype", "/Type1");
                _demoFont.Elements.SetName("/BaseFont", "/Helvetica");
                _demoFont.Elements.SetName("/Encoding", "/WinAnsiEncoding");
                _irefTable.Add(_demoFont);
            }
            string fontName = page.AddResource("/Font", "FDemo", _demoFont);
            PdfArray cropBox = page.Elements.GetArray("/CropBox");
            PdfRectangle box = cropBox != null && cropBox.Elements.Count == 4 ? new PdfRectangle(cropBox) : page.MediaBox;
            string content = "q BT " + fontName + " 14 Tf 1 0 0 rg " + new PdfReal(box.X1 + 10) + " " + new PdfReal(box.Y1 + 10)
                + " Td (" + DemoText + ") Tj ET Q\n";
            page.AppendContent(PdfEncoders.RawEncoding.GetBytes(content));
        }

        /// <summary>
        /// Ends the work with the document; the file it was read from is already closed.
        /// </summary>
        public void Close()
        {
            _importedObjects.Clear();
        }
    }
}
