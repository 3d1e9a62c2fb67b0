using PdfEdit.Pdf.IO;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// The data of a stream object. Value holds the bytes as stored in the file, still encoded by
    /// the dictionary's /Filter.
    /// </summary>
    public sealed class PdfStream
    {
        internal PdfStream(byte[] value, PdfDictionary owner)
        {
            Value = value;
            Owner = owner;
        }

        public byte[] Value { get; set; }

        internal PdfDictionary Owner { get; }

        /// <summary>
        /// The data with /FlateDecode (and its PNG predictor) undone; other filters left as they are.
        /// </summary>
        internal byte[] UnfilteredValue
        {
            get { return Filtering.Decode(Owner, Value); }
        }
    }
}
