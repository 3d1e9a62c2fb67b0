namespace PdfEdit.Pdf
{
    /// <summary>
    /// The data of a stream object. Value holds the bytes as stored in the file, still encoded by
    /// the dictionary's /Filter.
    /// </summary>
    public sealed class PdfStream
    {
        internal PdfStream(byte[] value)
        {
            Value = value;
        }

        public byte[] Value { get; set; }
    }
}
