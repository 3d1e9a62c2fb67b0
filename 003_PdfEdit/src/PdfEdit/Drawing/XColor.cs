namespace PdfEdit.Drawing
{
    /// <summary>
    /// An RGB color with components from 0 to 255.
    /// </summary>
    public struct XColor
    {
        XColor(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        internal static XColor FromArgb(int r, int g, int b)
        {
            return new XColor((byte)r, (byte)g, (byte)b);
        }

        public static XColor FromKnownColor(XKnownColor color)
        {
            switch (color)
            {
                case XKnownColor.LightGray:
                    return FromArgb(211, 211, 211);
                default:
                    return FromArgb(0, 0, 0);
            }
        }

        /// <summary>
        /// The PDF operands "r g b" (0 to 1 each).
        /// </summary>
        internal string ToPdfOperands()
        {
            return XGraphics.Num(R / 255.0) + " " + XGraphics.Num(G / 255.0) + " " + XGraphics.Num(B / 255.0);
        }
    }
}
