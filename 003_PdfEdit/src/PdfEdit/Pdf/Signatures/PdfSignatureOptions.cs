using PdfEdit.Drawing;

namespace PdfEdit.Pdf.Signatures
{
    /// <summary>
    /// What PdfDocument.SignWithCertificate writes into the signature and where its box goes.
    /// </summary>
    public class PdfSignatureOptions
    {
        /// <summary>
        /// The signer's name (/Name).
        /// </summary>
        public string Name { get; set; }

        public string Location { get; set; }

        public string Reason { get; set; }

        public string ContactInfo { get; set; }

        /// <summary>
        /// The signature box on the page, in XGraphics units: X, Y is its top-left corner,
        /// measured from the page's top-left corner.
        /// </summary>
        public XRect Rectangle { get; set; }

        /// <summary>
        /// The page that shows the signature, 1 for the first page.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Whether the box is shown; an invisible signature has an empty box.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Draws the box of a visible signature.
        /// </summary>
        public ISignatureAppearanceHandler AppearanceHandler { get; set; }
    }
}
