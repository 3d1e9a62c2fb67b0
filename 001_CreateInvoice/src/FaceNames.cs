namespace CreateInvoice
{
    /// <summary>
    /// These values pass from ResolveTypeface through FontResolverInfo back into GetFont, so both
    /// switches must agree on them.
    /// </summary>
    static class FaceNames
    {
        // We use these strings to look up the fonts Typefaces.
        /// <summary>
        /// The string associated with the Carlito Bold typeface
        /// </summary>
        public const string CarlitoBold = "CarlitoBold";
        /// <summary>
        /// The string associated with the Carlito Bold Italic typeface
        /// </summary>
        public const string CarlitoBoldItalic = "CarlitoBoldItalic";
        /// <summary>
        /// The string associated with the Carlito Italic typeface
        /// </summary>
        public const string CarlitoItalic = "CarlitoItalic";
        /// <summary>
        /// The string associated with the Carlito Regular typeface
        /// </summary>
        public const string CarlitoRegular = "CarlitoRegular";
    }
}
