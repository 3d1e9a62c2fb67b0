namespace PdfEdit.SharpZipLib.Zip
{
    /// <summary>
    /// Represents an error that occurs while processing a zip archive.
    /// </summary>
    internal class ZipException : SharpZipBaseException
    {
        public ZipException()
        {
        }

        public ZipException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException, so the original read or write error
        /// stays visible.
        /// </summary>
        public ZipException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
