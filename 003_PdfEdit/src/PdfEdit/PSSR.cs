namespace PdfEdit
{
    /// <summary>
    /// Messages of the library's exceptions.
    /// </summary>
    internal static class PSSR
    {
        public static string UnknownEncryption
        {
            get { return "The PDF document is protected with an encryption not supported by PdfEdit."; }
        }
    }
}
