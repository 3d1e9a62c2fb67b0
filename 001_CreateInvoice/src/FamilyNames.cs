namespace CreateInvoice
{
    /// <summary>
    /// Values must stay lower-case and begin with "carlito " because ResolveTypeface lower-cases
    /// the request and checks that prefix before matching.
    /// </summary>
    static class FamilyNames
    {
        // We use these strings to find the font we want
        // to use when we're asked to find a specific family.

        // Assuming the argument we're passed when we're asked 
        // to find a specific family matches one of these strings 
        // then we will return FontResolverInfo that refers to the 
        // font we want.  We use a font Face string to this.
        // These strings are derived from the names of the font files.

        /// <summary>
        /// We'll lookup the bold carlito font if we're asked for this one.
        /// </summary>
        public const string CarlitoBold = "carlito bold";
        public const string CarlitoBoldItalic = "carlito bold italic";
        public const string CarlitoItalic = "carlito italic";
        public const string CarlitoRegular = "carlito regular";
    }
}
