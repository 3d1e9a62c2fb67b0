namespace PdfEdit.Fonts
{
    /// <summary>
    /// Supplies font files to XFont: ResolveTypeface maps a family and style to a face name, and
    /// GetFont returns the TrueType bytes of that face.
    /// </summary>
    public interface IFontResolver
    {
        /// <summary>
        /// Maps a family name and style to a face; null when the resolver does not know the family.
        /// </summary>
        FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic);

        /// <summary>
        /// Returns the font file bytes of a face name that ResolveTypeface handed out.
        /// </summary>
        byte[] GetFont(string faceName);
    }
}
