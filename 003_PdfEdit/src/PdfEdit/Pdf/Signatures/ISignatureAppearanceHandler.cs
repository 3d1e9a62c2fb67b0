using PdfEdit.Drawing;

namespace PdfEdit.Pdf.Signatures
{
    /// <summary>
    /// Draws the appearance of a visible signature.
    /// </summary>
    public interface ISignatureAppearanceHandler
    {
        /// <summary>
        /// Draws on the signature's appearance; rect is the whole box, from (0, 0).
        /// </summary>
        void DrawAppearance(XGraphics gfx, XRect rect);
    }
}
