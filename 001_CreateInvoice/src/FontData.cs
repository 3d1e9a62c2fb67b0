/*
 * Supplies TrueType bytes for the four Carlito faces from the project's compiled resources. Each
 * property passes a file name to LoadFontData, which picks the matching resource, and nothing is
 * cached here, so every read goes back to Resources.
 */
using System;

namespace CreateInvoice
{
    static class FontData
    {

        public static byte[] CarlitoBold
        {
            get { return LoadFontData("Carlito-Bold.ttf"); }
        }

        public static byte[] CarlitoBoldItalic
        {
            get { return LoadFontData("Carlito-BoldItalic.ttf"); }
        }

        public static byte[] CarlitoItalic
        {
            get { return LoadFontData("Carlito-Italic.ttf"); }
        }

        public static byte[] CarlitoRegular
        {
            get { return LoadFontData("Carlito-Regular.ttf"); }
        }

        static byte[] LoadFontData(string name)
        {

            // Comparison is exact and case-sensitive; a name matching none of the three checks
            // falls through to the regular face instead of failing.
            if (name.Equals("Carlito-Bold.ttf"))
            {
                return CreateInvoice.Properties.Resources.Carlito_Bold;
            }

            if (name.Equals("Carlito-BoldItalic.ttf"))
            {
                return CreateInvoice.Properties.Resources.Carlito_BoldItalic;
            }

            if (name.Equals("Carlito-Italic.ttf"))
            {
                return CreateInvoice.Properties.Resources.Carlito_Italic;
            }

            // Carlito Regular
            return CreateInvoice.Properties.Resources.Carlito_Regular;
        }

    }
}
