/*
 * Embeds a TrueType face as a Type0 font with the whole font file and tracks which glyphs text has
 * used. Get keeps one instance per document and source key. The constructor builds and registers a
 * chain of objects: font file, descriptor, CIDFontType2, ToUnicode and Type0. Encode writes text
 * as four-hex-digit glyph indices and records each new glyph with its code point in _used.
 * Whenever that adds glyphs, Update rebuilds /W and the ToUnicode CMap from _used. As a result,
 * both always describe every glyph drawn so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using PdfEdit.Fonts;
using PdfEdit.Pdf;

namespace PdfEdit.Drawing.Pdf
{
    /// <summary>
    /// A TrueType face embedded in a document as a Type0 font (Identity-H, CIDFontType2 with
    /// CID = glyph index) with the whole font file. /W and the ToUnicode CMap cover the glyphs
    /// drawn so far and are rewritten when text brings new glyphs.
    /// </summary>
    internal sealed class PdfTrueTypeFont
    {
        static readonly ConditionalWeakTable<PdfDocument, Dictionary<string, PdfTrueTypeFont>> _fonts =
            new ConditionalWeakTable<PdfDocument, Dictionary<string, PdfTrueTypeFont>>();

        readonly TrueTypeFontData _font;
        readonly PdfDictionary _cidFont;
        readonly PdfDictionary _toUnicode;
        readonly SortedDictionary<int, int> _used = new SortedDictionary<int, int>(); // glyph → code point

        PdfTrueTypeFont(PdfDocument document, TrueTypeFontData font)
        {
            _font = font;
            // Keeps only printable ASCII outside PDF delimiter characters, so "My Font" becomes
            // "/MyFont". It falls back from the PostScript name to the family name, then to
            // "Font".
            string baseFont = "/" + new string((font.PostScriptName ?? font.FamilyName ?? "Font").Where(c => c > ' ' && c < 127 && "()<>[]{}/%#".IndexOf(c) < 0).ToArray());

            var fontFile = new PdfDictionary(document);
            fontFile.CreateStream(FlateEncoder.Encode(font.Data));
            fontFile.Elements.SetName("/Filter", "/FlateDecode");
            // /Length1 holds the uncompressed font length; the stream itself is deflated.
            fontFile.Elements.SetInteger("/Length1", font.Data.Length);
            document._irefTable.Add(fontFile);

            var descriptor = new PdfDictionary(document);
            descriptor.Elements.SetName("/Type", "/FontDescriptor");
            descriptor.Elements.SetName("/FontName", baseFont);
            // Italic when the italic angle is non-zero or macStyle bit 1 is set.
            bool italic = font.ItalicAngle != 0 || (font.MacStyle & 2) != 0;
            // PDF flag bits: 32 means nonsymbolic, 1 means fixed pitch and 64 means italic. A
            // proportional italic face gets 96.
            descriptor.Elements.SetInteger("/Flags", 32 | (font.IsFixedPitch ? 1 : 0) | (italic ? 64 : 0));
            descriptor.Elements["/FontBBox"] = new PdfRectangle(Units(font.XMin), Units(font.YMin), Units(font.XMax), Units(font.YMax));
            descriptor.Elements["/ItalicAngle"] = new PdfReal(font.ItalicAngle);
            descriptor.Elements.SetInteger("/Ascent", Units(font.Ascender));
            descriptor.Elements.SetInteger("/Descent", Units(font.Descender));
            descriptor.Elements.SetInteger("/CapHeight", Units(font.CapHeight));
            // StemV is set from the weight class: 120 at 600 or above, otherwise 80.
            descriptor.Elements.SetInteger("/StemV", font.WeightClass >= 600 ? 120 : 80);
            descriptor.Elements["/FontFile2"] = fontFile;
            document._irefTable.Add(descriptor);

            var systemInfo = new PdfDictionary(document);
            systemInfo.Elements.SetString("/Registry", "Adobe");
            systemInfo.Elements.SetString("/Ordering", "Identity");
            systemInfo.Elements.SetInteger("/Supplement", 0);

            _cidFont = new PdfDictionary(document);
            _cidFont.Elements.SetName("/Type", "/Font");
            _cidFont.Elements.SetName("/Subtype", "/CIDFontType2");
            _cidFont.Elements.SetName("/BaseFont", baseFont);
            _cidFont.Elements["/CIDSystemInfo"] = systemInfo;
            _cidFont.Elements["/FontDescriptor"] = descriptor;
            // CID equals glyph index, which matches Encode writing glyph indices directly.
            _cidFont.Elements.SetName("/CIDToGIDMap", "/Identity");
            // Placeholder only; Update replaces /W.
            _cidFont.Elements["/W"] = new PdfArray(document);
            document._irefTable.Add(_cidFont);

            _toUnicode = new PdfDictionary(document);
            // The stream is filled in by Update.
            document._irefTable.Add(_toUnicode);

            Type0 = new PdfDictionary(document);
            Type0.Elements.SetName("/Type", "/Font");
            Type0.Elements.SetName("/Subtype", "/Type0");
            Type0.Elements.SetName("/BaseFont", baseFont);
            Type0.Elements.SetName("/Encoding", "/Identity-H");
            Type0.Elements["/DescendantFonts"] = new PdfArray(document, _cidFont);
            Type0.Elements["/ToUnicode"] = _toUnicode;
            document._irefTable.Add(Type0);
            // With no glyphs used yet, this writes an empty /W and a CMap with no bfchar sections.
            Update();
        }

        /// <summary>The /Type0 font dictionary that resources name.</summary>
        public PdfDictionary Type0 { get; }

        /// <summary>The font of a face in a document, embedded on first use.</summary>
        public static PdfTrueTypeFont Get(PdfDocument document, XFontSource source)
        {
            // The same source key in the same document always gives the same embedded font.
            Dictionary<string, PdfTrueTypeFont> fonts = _fonts.GetOrCreateValue(document);
            if (!fonts.TryGetValue(source.Key, out PdfTrueTypeFont font))
            {
                font = new PdfTrueTypeFont(document, source.Font);
                fonts[source.Key] = font;
            }
            return font;
        }

        /// <summary>
        /// The text as a hex string of glyph indices for Tj; records the glyphs for /W and
        /// ToUnicode. Control characters are left out.
        /// </summary>
        public string Encode(string text)
        {
            var hex = new StringBuilder("<");
            bool added = false;
            for (int i = 0; i < text.Length; i++)
            {
                // i is passed by reference so the loop index stays in step with what CodePointAt
                // consumes.
                int codePoint = XFont.CodePointAt(text, ref i);
                // Control characters, including tab and newline, produce no glyph.
                if (codePoint < 0x20)
                    continue;
                int glyph = _font.GetGlyph(codePoint);
                // Four hex digits form one two-byte Identity-H code. Glyph 0 is still written but
                // is never recorded in _used.
                hex.Append(glyph.ToString("X4"));
                // When several code points share a glyph, the first one seen is the one ToUnicode
                // maps back to.
                if (glyph != 0 && !_used.ContainsKey(glyph))
                {
                    _used[glyph] = codePoint;
                    added = true;
                }
            }
            if (added)
                Update();
            return hex.Append('>').ToString();
        }

        void Update()
        {
            // /W: runs of consecutive glyphs, each "first [w1 w2 ...]".
            var w = new PdfArray();
            PdfArray run = null;
            // Starting at -2 makes the first glyph always open a new run.
            int last = -2;
            foreach (int glyph in _used.Keys)
            {
                // Glyphs 3, 4, 5 and 9 give "3 [w3 w4 w5] 9 [w9]".
                if (glyph != last + 1)
                {
                    run = new PdfArray();
                    w.Elements.Add(new PdfInteger(glyph));
                    w.Elements.Add(run);
                }
                // Widths go through Units, so they are in PDF's 1000-per-em glyph space.
                run.Elements.Add(new PdfInteger(Units(_font.GetAdvanceWidth(glyph))));
                last = glyph;
            }
            _cidFont.Elements["/W"] = w;

            var cmap = new StringBuilder();
            cmap.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
            cmap.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
            cmap.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
            cmap.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
            var entries = _used.ToList();
            // Entries are written in bfchar sections of at most 100 each, so 250 glyphs give
            // sections of 100, 100 and 50.
            for (int start = 0; start < entries.Count; start += 100)
            {
                int count = Math.Min(100, entries.Count - start);
                cmap.Append(count).Append(" beginbfchar\n");
                for (int i = start; i < start + count; i++)
                {
                    cmap.Append('<').Append(entries[i].Key.ToString("X4")).Append("> <");
                    // Code points above FFFF become a surrogate pair, written as two four-digit
                    // groups of UTF-16.
                    foreach (char c in char.ConvertFromUtf32(entries[i].Value))
                        cmap.Append(((int)c).ToString("X4"));
                    cmap.Append(">\n");
                }
                cmap.Append("endbfchar\n");
            }
            cmap.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
            // The CMap is written as plain ASCII with no filter.
            _toUnicode.CreateStream(Encoding.ASCII.GetBytes(cmap.ToString()));
        }

        int Units(int fontUnits)
        {
            // Scales to 1000 per em and rounds. With 2048 units per em, 1126 becomes 550.
            return (int)Math.Round(fontUnits * 1000.0 / _font.UnitsPerEm);
        }
    }
}
