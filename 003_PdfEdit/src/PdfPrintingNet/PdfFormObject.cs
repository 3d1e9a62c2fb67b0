namespace PdfPrintingNet
{
    /// <summary>
    /// Class to represent a form object
    /// </summary>
    internal class PdfFormObject : PageElement
    {
        #region Public Constructors

        /// <summary>
        /// Adds no members; all data lives in the PageElement properties.
        /// </summary>
        public PdfFormObject()
        {
        }

        #endregion
    }
}
