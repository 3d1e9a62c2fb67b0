/*
 * Common base exception of the zip code, whose three constructors pass any message and inner
 * exception straight to Exception.
 */
using System;

namespace PdfEdit.SharpZipLib
{
    /// <summary>
    /// Base of the zip library's exceptions.
    /// </summary>
    internal class SharpZipBaseException : Exception
    {
        public SharpZipBaseException()
        {
        }

        public SharpZipBaseException(string message) : base(message)
        {
        }

        public SharpZipBaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
