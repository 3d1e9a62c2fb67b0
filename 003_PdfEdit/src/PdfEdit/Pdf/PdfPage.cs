using System.Globalization;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A page: a /Type /Page dictionary. Pages read from a file carry their inherited /MediaBox,
    /// /CropBox, /Resources and /Rotate themselves.
    /// </summary>
    public class PdfPage : PdfDictionary
    {
        private bool _contentWrapped;

        public PdfPage()
        {
            Elements.SetName("/Type", "/Page");
        }

        /// <summary>
        /// A new empty A4 page of the document (not yet added to its pages).
        /// </summary>
        public PdfPage(PdfDocument document) : base(document)
        {
            Elements.SetName("/Type", "/Page");
            MediaBox = new PdfRectangle(0, 0, 595, 842);
        }

        internal PdfPage(PdfDictionary dict) : base(dict)
        {
            Elements.SetName("/Type", "/Page");
        }

        /// <summary>
        /// The page's /MediaBox; A4 when it has none.
        /// </summary>
        public PdfRectangle MediaBox
        {
            get
            {
                PdfItem item = Elements.GetObject("/MediaBox");
                if (item is PdfRectangle)
                    return (PdfRectangle)item;
                PdfArray array = item as PdfArray;
                if (array != null && array.Elements.Count == 4)
                    return new PdfRectangle(array);
                return new PdfRectangle(0, 0, 595, 842);
            }
            set
            {
                Elements["/MediaBox"] = value;
            }
        }

        /// <summary>
        /// Width of the media box in points (1/72 inch).
        /// </summary>
        public double Width
        {
            get { return MediaBox.Width; }
            set
            {
                PdfRectangle box = MediaBox;
                MediaBox = new PdfRectangle(box.X1, box.Y1, box.X1 + value, box.Y2);
            }
        }

        /// <summary>
        /// Height of the media box in points (1/72 inch).
        /// </summary>
        public double Height
        {
            get { return MediaBox.Height; }
            set
            {
                PdfRectangle box = MediaBox;
                MediaBox = new PdfRectangle(box.X1, box.Y1, box.X2, box.Y1 + value);
            }
        }

        /// <summary>
        /// The page's /Resources dictionary, made (direct) when the page has none.
        /// </summary>
        internal PdfDictionary Resources
        {
            get
            {
                PdfDictionary resources = Elements.GetDictionary("/Resources");
                if (resources == null)
                {
                    resources = new PdfDictionary(_document);
                    Elements["/Resources"] = resources;
                }
                return resources;
            }
        }

        /// <summary>
        /// Puts item into the resource category ("/Font", "/XObject", ...) under a new name that
        /// starts with prefix, and returns that name with its slash; an item already there keeps
        /// its name.
        /// </summary>
        internal string AddResource(string category, string prefix, PdfItem item)
        {
            return AddResource(Resources, category, prefix, item);
        }

        /// <summary>
        /// The same for a given /Resources dictionary (a page's or a form XObject's).
        /// </summary>
        internal static string AddResource(PdfDictionary resources, string category, string prefix, PdfItem item)
        {
            PdfDictionary dict = resources.Elements.GetDictionary(category);
            if (dict == null)
            {
                dict = new PdfDictionary(resources._document);
                resources.Elements[category] = dict;
            }
            foreach (System.Collections.Generic.KeyValuePair<string, PdfItem> entry in dict.Elements)
            {
                if (DictionaryElements.Resolve(entry.Value) == item)
                    return entry.Key;
            }
            int n = 1;
            while (dict.Elements.ContainsKey("/" + prefix + n.ToString(CultureInfo.InvariantCulture)))
                n++;
            string name = "/" + prefix + n.ToString(CultureInfo.InvariantCulture);
            dict.Elements[name] = item;
            return name;
        }

        /// <summary>
        /// Adds a content stream (unfiltered operators) after the page's content. The first time,
        /// the existing content is put between q and Q, so the added content starts from the
        /// default graphics state.
        /// </summary>
        internal void AppendContent(byte[] content)
        {
            PdfArray contents = new PdfArray(_document);
            PdfItem old = Elements["/Contents"];
            PdfArray oldArray = DictionaryElements.Resolve(old) as PdfArray;
            if (oldArray != null)
            {
                foreach (PdfItem item in oldArray.Elements)
                    contents.Elements.Add(item);
            }
            else if (old != null)
            {
                contents.Elements.Add(old);
            }

            if (contents.Elements.Count > 0 && !_contentWrapped)
            {
                contents.Elements.Insert(0, CreateContentStream(new byte[] { (byte)'q', (byte)'\n' }));
                byte[] withRestore = new byte[content.Length + 2];
                withRestore[0] = (byte)'Q';
                withRestore[1] = (byte)'\n';
                content.CopyTo(withRestore, 2);
                content = withRestore;
            }
            _contentWrapped = true;
            contents.Elements.Add(CreateContentStream(content));
            Elements["/Contents"] = contents;
        }

        private PdfDictionary CreateContentStream(byte[] content)
        {
            PdfDictionary stream = new PdfDictionary(_document);
            stream.CreateStream(content);
            _document._irefTable.Add(stream);
            return stream;
        }
    }
}
