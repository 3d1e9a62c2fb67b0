/*
 * Turns an XImage into an Image XObject the first time a document asks for it, then returns that
 * same dictionary on later calls. The cache is a weak table keyed by image that holds a weak table
 * keyed by document, so entries go away when either object is collected. Create builds one stream
 * dictionary and registers it. Get calls it once for the colour samples and, when there is an
 * alpha mask, once more for the soft mask.
 */
using System.Runtime.CompilerServices;
using PdfEdit.Pdf;

namespace PdfEdit.Drawing.Pdf
{
    /// <summary>
    /// Writes an XImage into a document as an Image XObject: JPEG data as /DCTDecode, other
    /// samples as /FlateDecode with an /SMask for the alpha channel. Made once per document.
    /// </summary>
    internal static class PdfImageXObject
    {
        static readonly ConditionalWeakTable<XImage, ConditionalWeakTable<PdfDocument, PdfDictionary>> _images =
            new ConditionalWeakTable<XImage, ConditionalWeakTable<PdfDocument, PdfDictionary>>();

        public static PdfDictionary Get(PdfDocument document, XImage image)
        {
            // Makes an empty per-document table the first time this image is seen.
            ConditionalWeakTable<PdfDocument, PdfDictionary> perDocument = _images.GetOrCreateValue(image);
            if (perDocument.TryGetValue(document, out PdfDictionary xObject))
                return xObject;

            // One component maps to gray and four to CMYK; any other count is written as RGB.
            string colorSpace = image.Components == 1 ? "/DeviceGray" : image.Components == 4 ? "/DeviceCMYK" : "/DeviceRGB";
            // JPEG bytes are embedded as they are; other sample data is deflated.
            xObject = Create(document, image, colorSpace, image.IsJpeg ? image.Data : FlateEncoder.Encode(image.Data), image.IsJpeg ? "/DCTDecode" : "/FlateDecode");
            if (image.AlphaMask != null)
                xObject.Elements["/SMask"] = Create(document, image, "/DeviceGray", FlateEncoder.Encode(image.AlphaMask), "/FlateDecode");
            perDocument.Add(document, xObject);
            return xObject;
        }

        static PdfDictionary Create(PdfDocument document, XImage image, string colorSpace, byte[] data, string filter)
        {
            var xObject = new PdfDictionary(document);
            xObject.Elements.SetName("/Type", "/XObject");
            xObject.Elements.SetName("/Subtype", "/Image");
            xObject.Elements.SetInteger("/Width", image.PixelWidth);
            xObject.Elements.SetInteger("/Height", image.PixelHeight);
            xObject.Elements.SetName("/ColorSpace", colorSpace);
            // Every sample is written as 8 bits per component.
            xObject.Elements.SetInteger("/BitsPerComponent", 8);
            xObject.Elements.SetName("/Filter", filter);
            xObject.CreateStream(data);
            document._irefTable.Add(xObject);
            return xObject;
        }
    }
}
