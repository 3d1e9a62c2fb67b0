using System.Collections;
using System.Collections.Generic;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// The document's pages, in order. It is also the /Pages root; Save writes every page as its
    /// direct kid.
    /// </summary>
    public sealed class PdfPages : PdfDictionary, IEnumerable<PdfPage>
    {
        private readonly List<PdfPage> _pages = new List<PdfPage>();

        internal PdfPages(PdfDocument document) : base(document)
        {
            Elements.SetName("/Type", "/Pages");
        }

        internal PdfPages(PdfDictionary dict) : base(dict)
        {
        }

        public int Count
        {
            get { return _pages.Count; }
        }

        public PdfPage this[int index]
        {
            get { return _pages[index]; }
        }

        internal void Add(PdfPage page)
        {
            _pages.Add(page);
        }

        internal bool Contains(PdfPage page)
        {
            return _pages.Contains(page);
        }

        /// <summary>
        /// Sets /Kids, /Count and each page's /Parent from the page list.
        /// </summary>
        internal void UpdateKids()
        {
            PdfArray kids = new PdfArray(_document);
            foreach (PdfPage page in _pages)
            {
                kids.Elements.Add(page);
                page.Elements["/Parent"] = this;
            }
            Elements.SetName("/Type", "/Pages");
            Elements["/Kids"] = kids;
            Elements.SetInteger("/Count", _pages.Count);
        }

        public IEnumerator<PdfPage> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
