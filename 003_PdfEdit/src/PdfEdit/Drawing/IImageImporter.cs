using PdfEdit.Drawing.Pdf;
using PdfEdit.Pdf;
using PdfEdit.Internal;

namespace PdfEdit.Drawing
{
    /// <summary>
    /// Import keeps the raw data; PrepareImage decodes it later from the private data that the
    /// import produced.
    /// </summary>
    internal interface IImageImporter
    {
        /// <summary>
        /// Extracts all relevant image data without transcoding the image
        /// </summary>
        ImportedImage ImportImage(StreamReaderHelper reader, PdfDocument d);

        /// <summary>
        /// Prepares (extracts and decodes) image data from a previous import (as needed) into a generic format
        /// </summary>
        ImageData PrepareImage(ImagePrivateData privateData);
    }
}
