namespace PdfEdit.Drawing
{
    /// <summary>
    /// Named colors; see XColor.FromKnownColor.
    /// </summary>
    public enum XKnownColor
    {
        Black,
        LightGray,
    }
}
