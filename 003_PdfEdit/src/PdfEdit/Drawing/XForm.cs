using System.Text;
using PdfEdit.Drawing.Pdf;
using PdfEdit.Pdf;

namespace PdfEdit.Drawing
{
    /// <summary>
    /// A drawing surface of its own size that becomes a Form XObject of the document (used as
    /// an appearance stream). Draw on it with XGraphics.FromForm, then call DrawingFinished.
    /// </summary>
    public class XForm
    {
        public XForm(PdfDocument document, double width, double height)
        {
            Document = document;
            Width = width;
            Height = height;
            PdfForm = new PdfFormXObject(document, width, height);
        }

        public double Width { get; }
        public double Height { get; }

        internal PdfDocument Document { get; }

        /// <summary>
        /// The indirect Form XObject; its Reference can be used at once.
        /// </summary>
        internal PdfFormXObject PdfForm { get; }

        /// <summary>
        /// The content operators drawn so far.
        /// </summary>
        internal StringBuilder Content { get; } = new StringBuilder();

        /// <summary>
        /// Puts the content drawn so far into the form's stream. Disposing the form's XGraphics
        /// does the same, so calling this afterwards is harmless.
        /// </summary>
        public void DrawingFinished()
        {
            PdfForm.CreateStream(FlateEncoder.Encode(Encoding.ASCII.GetBytes(Content.ToString())));
            PdfForm.Elements.SetName("/Filter", "/FlateDecode");
        }
    }
}
