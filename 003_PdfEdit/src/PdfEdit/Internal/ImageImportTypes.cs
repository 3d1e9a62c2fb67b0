using System.IO;

// The types the image-importer contract (Drawing/IImageImporter.cs) names. No importer is
// written: XImage encodes System.Drawing images itself.
namespace PdfEdit.Internal
{
    /// <summary>
    /// The bytes of an image file being imported.
    /// </summary>
    internal class StreamReaderHelper
    {
        internal StreamReaderHelper(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                Data = ms.ToArray();
            }
        }

        internal byte[] Data { get; }
    }

    /// <summary>
    /// An image as imported, before decoding; holds the importer's private data.
    /// </summary>
    internal abstract class ImportedImage
    {
        internal ImagePrivateData PrivateData { get; set; }
    }

    /// <summary>
    /// What an importer keeps from the import to decode the image later.
    /// </summary>
    internal abstract class ImagePrivateData
    {
    }

    /// <summary>
    /// Decoded image data in a generic format.
    /// </summary>
    internal abstract class ImageData
    {
    }
}
