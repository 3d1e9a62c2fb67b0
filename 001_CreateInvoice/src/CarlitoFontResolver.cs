/*
 * Serves four embedded Carlito faces and passes every other family to the platform resolver.
 * ResolveTypeface turns a family name into a FaceNames string, and GetFont turns that string back
 * into bytes from FontData, so both sides must use the same constants.
 */
using PdfEdit.Fonts;
using System;

namespace CreateInvoice
{
    // Helper class that provides Carlito fonts.
    class CarlitoFontResolver : IFontResolver
    {
        public byte[] GetFont(string faceName)
        {
            // Matching is exact and case-sensitive, so only the four FaceNames constants succeed;
            // anything else reaches the ArgumentException below.
            switch (faceName)
            {
                case FaceNames.CarlitoBold:
                    return FontData.CarlitoBold;

                case FaceNames.CarlitoBoldItalic:
                    return FontData.CarlitoBoldItalic;

                case FaceNames.CarlitoItalic:
                    return FontData.CarlitoItalic;

                case FaceNames.CarlitoRegular:
                    return FontData.CarlitoRegular;
            }
            throw new ArgumentException(string.Format("Invalid typeface name '{0}'", faceName));
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // Lowercasing lets "Carlito Bold" match the lowercase FamilyNames constants, and the
            // trailing space means a bare "carlito" goes to the platform resolver.
            var name = familyName.ToLowerInvariant();

            if (name.StartsWith("carlito "))
            {
                // Any other prefixed name, such as "carlito light", keeps this regular default,
                // and isBold and isItalic are not read on this path.
                var typefaceName = FaceNames.CarlitoRegular;

                switch (name)
                {
                    case FamilyNames.CarlitoBold:
                        typefaceName = FaceNames.CarlitoBold;
                        break;

                    case FamilyNames.CarlitoBoldItalic:
                        typefaceName = FaceNames.CarlitoBoldItalic;
                        break;

                    case FamilyNames.CarlitoItalic:
                        typefaceName = FaceNames.CarlitoItalic;
                        break;

                    case FamilyNames.CarlitoRegular:
                        typefaceName = FaceNames.CarlitoRegular;
                        break;
                }
                return new FontResolverInfo(typefaceName);
            }
            return PlatformFontResolver.ResolveTypeface(familyName, isBold, isItalic);

        }
    }
}
