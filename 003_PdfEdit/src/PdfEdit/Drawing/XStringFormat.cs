namespace PdfEdit.Drawing
{
    /// <summary>
    /// Where text sits in its layout rectangle.
    /// </summary>
    public class XStringFormat
    {
        /// <summary>
        /// Horizontal position: near (left), center or far (right).
        /// </summary>
        public XStringAlignment Alignment { get; set; }

        /// <summary>
        /// Vertical position: near (top), center or far (bottom).
        /// </summary>
        public XStringAlignment LineAlignment { get; set; }
    }

    /// <summary>
    /// Alignment of text along one axis of its rectangle.
    /// </summary>
    public enum XStringAlignment
    {
        Near,
        Center,
        Far,
    }
}
