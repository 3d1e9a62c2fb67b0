/*
 * Gives the library its own exception type; each constructor only forwards its message, inner
 * exception or serialized data to System.Exception.
 */
using System;
using System.Runtime.Serialization;
namespace PdfPrintingNet
{
    internal class PdfException : System.Exception
    {
        public PdfException() : base()
        {
        }
        public PdfException(string message) : base(message)
        {
        }
        public PdfException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Lets the exception be rebuilt from SerializationInfo during deserialization.
        /// </summary>
        protected PdfException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
