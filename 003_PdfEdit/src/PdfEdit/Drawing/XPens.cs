namespace PdfEdit.Drawing
{
    /// <summary>
    /// Predefined pens, 1 point wide.
    /// </summary>
    public static class XPens
    {
        public static XPen Black => new XPen(XColors.Black, 1);
        public static XPen LightGray => new XPen(XColors.LightGray, 1);
    }
}
