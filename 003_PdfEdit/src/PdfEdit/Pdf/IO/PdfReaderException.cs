using System;

namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Thrown when a file is not a PDF file or cannot be read.
    /// </summary>
    public class PdfReaderException : Exception
    {
        public PdfReaderException(string message) : base(message)
        {
        }

        public PdfReaderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
