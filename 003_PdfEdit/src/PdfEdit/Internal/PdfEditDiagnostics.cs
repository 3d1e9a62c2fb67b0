using System;

namespace PdfEdit.Internal
{
    /// <summary>
    /// Error reporting of the library.
    /// </summary>
    internal static class PdfEditDiagnostics
    {
        public static void ThrowException(string message)
        {
            throw new InvalidOperationException(message);
        }
    }
}
