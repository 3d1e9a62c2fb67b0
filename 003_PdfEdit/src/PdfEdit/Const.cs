/*
 * Shared numeric constants; Deg2Rad equals π/180, so 180 degrees times it gives π, about 3.1416.
 */
namespace PdfEdit
{
    /// <summary>
    /// Common numeric constants
    /// </summary>
    internal static class Const
    {
        public const double Deg2Rad = 0.017453292519943295;
        public const double ItalicSkewAngleSinus = 0.3420201433256687;
        public const double BoldEmphasis = 0.02;
        public const double κ = 0.5522847498307935;
    }
}
