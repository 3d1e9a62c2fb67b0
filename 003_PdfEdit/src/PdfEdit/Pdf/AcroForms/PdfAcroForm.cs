namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// The document's interactive form (/AcroForm): its fields, and in /DR the font /Helv that the
    /// fields' /DA strings name, from which readers draw the text of text and choice fields.
    /// </summary>
    public sealed class PdfAcroForm : PdfDictionary
    {
        public PdfAcroForm(PdfDocument document) : base(document)
        {
            PdfDictionary helv = new PdfDictionary(document);
            helv.Elements.SetName("/Type", "/Font");
            helv.Elements.SetName("/Subtype", "/Type1");
            helv.Elements.SetName("/BaseFont", "/Helvetica");
            helv.Elements.SetName("/Encoding", "/WinAnsiEncoding");
            PdfDictionary fonts = new PdfDictionary(document);
            fonts.Elements["/Helv"] = helv;
            PdfDictionary resources = new PdfDictionary(document);
            resources.Elements["/Font"] = fonts;
            Elements["/DR"] = resources;
        }

        /// <summary>
        /// The form read from a file, with its entries.
        /// </summary>
        internal PdfAcroForm(PdfDictionary dict) : base(dict)
        {
        }

        /// <summary>
        /// The top-level fields (/Fields), made on first use.
        /// </summary>
        public PdfArray Fields
        {
            get
            {
                PdfArray fields = Elements.GetArray("/Fields");
                if (fields == null)
                {
                    fields = new PdfArray(_document);
                    Elements["/Fields"] = fields;
                }
                return fields;
            }
        }
    }
}
