namespace PdfEdit.Fonts
{
    /// <summary>
    /// Process-wide font settings.
    /// </summary>
    public static class GlobalFontSettings
    {
        /// <summary>
        /// The resolver XFont asks first; families it does not claim (null result) go to
        /// PlatformFontResolver.
        /// </summary>
        public static IFontResolver FontResolver { get; set; }
    }
}
