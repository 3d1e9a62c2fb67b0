using System;

namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Thrown when a PDF file cannot be read.
    /// </summary>
    public class PdfReaderException : Exception
    {
        public PdfReaderException(string message)
            : base(message)
        { }
    }
}
