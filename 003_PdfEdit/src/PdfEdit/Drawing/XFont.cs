using PdfEdit.Fonts;

namespace PdfEdit.Drawing
{
    /// <summary>
    /// A TrueType font of a size. The face comes from GlobalFontSettings.FontResolver, or from
    /// PlatformFontResolver when there is none or it does not claim the family.
    /// </summary>
    public class XFont
    {
        public XFont(string familyName, double emSize)
            : this(familyName, emSize, XFontStyle.Regular)
        {
        }

        public XFont(string familyName, double emSize, XFontStyle style)
        {
            FamilyName = familyName;
            Size = emSize;
            Style = style;
            bool isBold = (style & XFontStyle.Bold) != 0, isItalic = (style & XFontStyle.Italic) != 0;
            IFontResolver resolver = GlobalFontSettings.FontResolver;
            FontResolverInfo info = resolver?.ResolveTypeface(familyName, isBold, isItalic)
                ?? PlatformFontResolver.ResolveTypeface(familyName, isBold, isItalic);
            Source = XFontSource.Get(info, resolver);
        }

        public string FamilyName { get; }
        public double Size { get; }
        public XFontStyle Style { get; }

        internal XFontSource Source { get; }

        double Scale => Size / Source.Font.UnitsPerEm;

        /// <summary>Distance from the baseline to the top of the line, in points.</summary>
        internal double Ascent => Source.Font.Ascender * Scale;

        /// <summary>Distance from the baseline down to the bottom of the line, in points (positive).</summary>
        internal double Descent => -Source.Font.Descender * Scale;

        /// <summary>Baseline-to-baseline distance, in points.</summary>
        internal double LineSpacing => (Source.Font.Ascender - Source.Font.Descender + Source.Font.LineGap) * Scale;

        /// <summary>Width of a single-line text, in points.</summary>
        internal double MeasureWidth(string text)
        {
            TrueTypeFontData font = Source.Font;
            long units = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int codePoint = CodePointAt(text, ref i);
                units += font.GetAdvanceWidth(font.GetGlyph(codePoint));
            }
            return units * Scale;
        }

        /// <summary>
        /// The code point at i; steps i over the low half of a surrogate pair.
        /// </summary>
        internal static int CodePointAt(string s, ref int i)
        {
            if (char.IsHighSurrogate(s[i]) && i + 1 < s.Length && char.IsLowSurrogate(s[i + 1]))
            {
                int codePoint = char.ConvertToUtf32(s[i], s[i + 1]);
                i++;
                return codePoint;
            }
            return s[i];
        }
    }
}
