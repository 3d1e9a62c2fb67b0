namespace PdfEdit
{
    /// <summary>
    /// Specifies the orientation of a page.
    /// </summary>
    public enum PageOrientation
    {
        /// <summary>
        /// Values are explicit; Portrait is 0, so an unset orientation reads as portrait.
        /// </summary>
        Portrait = 0,
        Landscape = 1,
    }
}

namespace PdfEdit.Drawing
{
    /// <summary>
    /// Specifies the color space used throughout a PDF document.
    /// </summary>
    public enum XColorSpace
    {
        /// <summary>
        /// The RGB color space. Each color is given as red, green, and blue value
        /// between 0.0 and 1.0 (0% and 100%).
        /// </summary>
        Rgb,

        /// <summary>
        /// The CMYK color space. Each color is given as cyan, magenta, yellow and black
        /// value between 0.0 and 1.0 (0% and 100%).
        /// </summary>
        Cmyk,

        /// <summary>
        /// The gray scale color space. Each color is given as brightness
        /// value between 0.0 and 1.0 (0% and 100% gray).
        /// </summary>
        GrayScale
    }

    /// <summary>
    /// Internal. Used for library debugging.
    /// </summary>
    [System.Flags]
    internal enum InternalGraphicsMode
    {
        /// <summary>
        /// DrawingPdfContent and DrawingBitmap are separate bits and can be combined;
        /// DrawingGdiGraphics is the zero value, meaning neither bit is set.
        /// </summary>
        DrawingGdiGraphics = 0,
        DrawingPdfContent = 1,
        DrawingBitmap = 2,
    }
}
