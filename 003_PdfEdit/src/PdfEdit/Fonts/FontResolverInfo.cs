namespace PdfEdit.Fonts
{
    /// <summary>
    /// The result of a typeface resolution: the face name passed to IFontResolver.GetFont.
    /// </summary>
    public class FontResolverInfo
    {
        public FontResolverInfo(string faceName)
        {
            FaceName = faceName;
        }

        /// <summary>
        /// The face name that identifies the font file.
        /// </summary>
        public string FaceName { get; }

        /// <summary>
        /// Set by PlatformFontResolver: the installed font file the face comes from. Such a face is
        /// read from the file, not through the resolver that returned it.
        /// </summary>
        internal string FilePath { get; set; }
    }
}
