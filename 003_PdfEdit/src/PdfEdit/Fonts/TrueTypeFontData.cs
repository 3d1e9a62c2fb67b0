using System;
using System.Collections.Generic;
using System.Text;

namespace PdfEdit.Fonts
{
    /// <summary>
    /// Reads what embedding needs from a TrueType/OpenType (glyf) font file: the head, hhea, hmtx,
    /// maxp, cmap (format 4 and 12), OS/2, post and name tables.
    /// </summary>
    internal class TrueTypeFontData
    {
        readonly byte[] _data;
        readonly Dictionary<string, int> _tables = new Dictionary<string, int>();
        readonly Dictionary<int, int> _cmap = new Dictionary<int, int>();
        ushort[] _advanceWidths;

        public TrueTypeFontData(byte[] data)
        {
            _data = data;
            uint version = U32(0);
            // Only the glyf flavours (0x00010000 and 'true') are accepted; other font formats are
            // rejected here.
            if (version != 0x00010000 && version != 0x74727565) // 'true'
                throw new InvalidOperationException("The font is not a TrueType font with glyf outlines.");
            int numTables = U16(4);
            for (int i = 0; i < numTables; i++)
            {
                // The table directory follows the 12-byte header; each record is 16 bytes with the
                // offset at +8.
                int rec = 12 + 16 * i;
                // Only offsets are kept; table lengths and checksums are not checked.
                _tables[Encoding.ASCII.GetString(data, rec, 4)] = (int)U32(rec + 8);
            }
            if (!_tables.ContainsKey("glyf"))
                throw new InvalidOperationException("The font has no glyf table.");

            int head = Table("head");
            // head offsets: unitsPerEm at 18, the bounding box at 36 to 42 and macStyle at 44.
            UnitsPerEm = U16(head + 18);
            XMin = S16(head + 36); YMin = S16(head + 38); XMax = S16(head + 40); YMax = S16(head + 42);
            MacStyle = U16(head + 44);

            int hhea = Table("hhea");
            Ascender = S16(hhea + 4);
            Descender = S16(hhea + 6);
            LineGap = S16(hhea + 8);
            // hmtx has numberOfHMetrics 4-byte entries; glyphs past them reuse the last advance.
            int numberOfHMetrics = U16(hhea + 34);

            NumGlyphs = U16(Table("maxp") + 4);
            int hmtx = Table("hmtx");
            _advanceWidths = new ushort[NumGlyphs];
            for (int g = 0; g < NumGlyphs; g++)
                _advanceWidths[g] = (ushort)U16(hmtx + 4 * Math.Min(g, numberOfHMetrics - 1));

            // CapHeight falls back to the ascender unless OS/2 is version 2 or later, where
            // sCapHeight is at offset 88.
            CapHeight = Ascender;
            if (_tables.TryGetValue("OS/2", out int os2))
            {
                WeightClass = U16(os2 + 4);
                if (U16(os2) >= 2)
                    CapHeight = S16(os2 + 88);
            }
            if (_tables.TryGetValue("post", out int post))
            {
                // italicAngle is 16.16 fixed point: the words 0xFFF3 and 0x8000 give -13 + 0.5 =
                // -12.5.
                ItalicAngle = S16(post + 4) + U16(post + 6) / 65536.0;
                IsFixedPitch = U32(post + 12) != 0;
            }
            ReadCmap();
            ReadNames();
        }

        /// <summary>The file bytes.</summary>
        public byte[] Data => _data;
        public int UnitsPerEm { get; }
        public int XMin { get; }
        public int YMin { get; }
        public int XMax { get; }
        public int YMax { get; }
        public int MacStyle { get; }
        public int Ascender { get; }
        public int Descender { get; }
        public int LineGap { get; }
        public int CapHeight { get; }
        public int WeightClass { get; }
        public double ItalicAngle { get; }
        public bool IsFixedPitch { get; }
        public int NumGlyphs { get; }
        public string FamilyName { get; private set; }
        public string SubfamilyName { get; private set; }
        public string PostScriptName { get; private set; }

        /// <summary>Glyph index of a Unicode code point; 0 (.notdef) when the font lacks it.</summary>
        public int GetGlyph(int codePoint)
        {
            return _cmap.TryGetValue(codePoint, out int g) ? g : 0;
        }

        /// <summary>Advance width of a glyph in font units.</summary>
        public int GetAdvanceWidth(int glyph)
        {
            // A glyph index at or past the glyph count gets width 0.
            return glyph < _advanceWidths.Length ? _advanceWidths[glyph] : 0;
        }

        int Table(string tag)
        {
            if (!_tables.TryGetValue(tag, out int offset))
                throw new InvalidOperationException("The font has no " + tag + " table.");
            return offset;
        }

        void ReadCmap()
        {
            int cmap = Table("cmap");
            int count = U16(cmap + 2);
            int best = -1, bestRank = 0;
            for (int i = 0; i < count; i++)
            {
                int rec = cmap + 4 + 8 * i;
                int platform = U16(rec), encoding = U16(rec + 2);
                int sub = cmap + (int)U32(rec + 4);
                int format = U16(sub);
                int rank = 0;
                // Format 12 (full Unicode) ranks 3, a Unicode format 4 ranks 2 and a symbol format
                // 4 ranks 1; platform 0 counts with any encoding.
                if (format == 12 && (platform == 3 && encoding == 10 || platform == 0))
                    rank = 3;
                else if (format == 4 && (platform == 3 && encoding == 1 || platform == 0))
                    rank = 2;
                else if (format == 4 && platform == 3 && encoding == 0)
                    rank = 1; // symbol font
                // Strictly greater, so the first subtable of equal rank wins.
                if (rank > bestRank)
                {
                    best = sub;
                    bestRank = rank;
                }
            }
            if (best < 0)
                return;
            if (U16(best) == 12)
            {
                uint groups = U32(best + 12);
                for (int i = 0; i < groups; i++)
                {
                    int g = best + 16 + 12 * i;
                    uint start = U32(g), end = U32(g + 4), glyph = U32(g + 8);
                    // The limit at 0x10FFFF stops a bad group from running on through the uint
                    // range.
                    for (uint c = start; c <= end && c <= 0x10FFFF; c++)
                        _cmap[(int)c] = (int)(glyph + c - start);
                }
                return;
            }
            // segCountX2 is twice the segment count; after endCode comes a 2-byte pad, hence the +
            // 2.
            int segX2 = U16(best + 6);
            int ends = best + 14, starts = ends + segX2 + 2, deltas = starts + segX2, rangeOffsets = deltas + segX2;
            for (int s = 0; s < segX2 / 2; s++)
            {
                int end = U16(ends + 2 * s), start = U16(starts + 2 * s);
                int delta = S16(deltas + 2 * s), rangeOffset = U16(rangeOffsets + 2 * s);
                // 0xFFFF is the end marker of the last segment and is never mapped.
                for (int c = start; c <= end && c != 0xFFFF; c++)
                {
                    int glyph;
                    if (rangeOffset == 0)
                        glyph = (c + delta) & 0xFFFF;
                    else
                    {
                        // idRangeOffset counts from its own slot; e.g. with offset 8, code start +
                        // 1 reads the word 10 bytes past that slot.
                        int at = rangeOffsets + 2 * s + rangeOffset + 2 * (c - start);
                        glyph = U16(at);
                        // A 0 from the glyph array stays 0 and gets no delta, so the character
                        // counts as missing.
                        if (glyph != 0)
                            glyph = (glyph + delta) & 0xFFFF;
                    }
                    if (glyph != 0)
                        _cmap[c] = glyph;
                }
            }
            // A symbol cmap maps the characters to U+F0xx.
            if (bestRank == 1)
                for (int c = 0x20; c < 0x100; c++)
                    if (!_cmap.ContainsKey(c) && _cmap.TryGetValue(0xF000 + c, out int g))
                        _cmap[c] = g;
        }

        void ReadNames()
        {
            if (!_tables.TryGetValue("name", out int name))
                return;
            int count = U16(name + 2);
            int strings = name + U16(name + 4);
            for (int i = 0; i < count; i++)
            {
                int rec = name + 6 + 12 * i;
                int platform = U16(rec), nameId = U16(rec + 6), length = U16(rec + 8), offset = U16(rec + 10);
                // Only the family (1), subfamily (2) and PostScript (6) names are read.
                if (nameId != 1 && nameId != 2 && nameId != 6)
                    continue;
                string value;
                if (platform == 3 || platform == 0)
                    value = Encoding.BigEndianUnicode.GetString(_data, strings + offset, length);
                else if (platform == 1)
                    value = Encoding.ASCII.GetString(_data, strings + offset, length);
                else
                    continue;
                // Windows names win over Macintosh ones.
                if (nameId == 1 && (FamilyName == null || platform == 3)) FamilyName = value;
                if (nameId == 2 && (SubfamilyName == null || platform == 3)) SubfamilyName = value;
                if (nameId == 6 && (PostScriptName == null || platform == 3)) PostScriptName = value;
            }
        }

        /// <summary>
        /// Big-endian reads; an offset past the end of the data throws IndexOutOfRangeException.
        /// </summary>
        int U16(int at) { return (_data[at] << 8) | _data[at + 1]; }
        /// <summary>
        /// The cast to short gives the sign; e.g. 0xFFF4 reads as -12.
        /// </summary>
        int S16(int at) { return (short)U16(at); }
        uint U32(int at) { return (uint)((_data[at] << 24) | (_data[at + 1] << 16) | (_data[at + 2] << 8) | _data[at + 3]); }
    }
}
