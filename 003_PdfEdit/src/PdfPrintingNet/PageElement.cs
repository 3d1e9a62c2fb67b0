using System;
using System.Drawing;
namespace PdfPrintingNet
{
    /// <summary>
    /// class to represent PDF Page elements
    /// </summary>
    internal class PageElement
    {
        #region members

        /// <summary>
        /// Handle is stored as given and this class never frees it, so whoever set it keeps
        /// ownership.
        /// </summary>
        private IntPtr handle;
        private PageElementType elementType;
        private int pageNumber;
        /// <summary>
        /// Neither PageNumber nor Rectangle is checked against the document, so callers must supply
        /// in-range values.
        /// </summary>
        private RectangleF rectangle;
        private string value;
        #endregion

        #region Constructors

        /// <summary>
        /// Until set, Handle is IntPtr.Zero, PageNumber zero, Rectangle empty and Value null.
        /// </summary>
        public PageElement()
        {
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// get or set Element handle
        /// </summary>
        public IntPtr Handle
        {
            get { return this.handle; }
            set { this.handle = value; }
        }
        /// <summary>
        /// get or set Element Type
        /// </summary>
        public PageElementType ElementType
        {
            get { return this.elementType; }
            set { this.elementType = value; }
        }
        /// <summary>
        /// get or set Page number
        /// </summary>
        public int PageNumber
        {
            get { return this.pageNumber; }
            set { this.pageNumber = value; }
        }
        /// <summary>
        /// get or set Element rectangle
        /// </summary>
        public RectangleF Rectangle
        {
            get { return this.rectangle; }
            set { this.rectangle = value; }
        }
        /// <summary>
        /// get or set Element value
        /// </summary>
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        #endregion

    }
}
