/*
 * Defines the scalar PDF values: integers, unsigned integers, reals, booleans and the null object.
 * Each wraps a value fixed at construction and gives it in ToString as written in a file, which
 * PdfItem.WriteObject then writes out. Numbers are formatted with the invariant culture, so the
 * decimal separator is '.' whatever the machine's locale.
 */
using System.Globalization;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A PDF integer.
    /// </summary>
    public sealed class PdfInteger : PdfItem
    {
        public PdfInteger(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A PDF integer above int.MaxValue.
    /// </summary>
    public sealed class PdfUInteger : PdfItem
    {
        public PdfUInteger(uint value)
        {
            Value = value;
        }

        public uint Value { get; }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A PDF real number, written without exponent.
    /// </summary>
    public sealed class PdfReal : PdfItem
    {
        public PdfReal(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public override string ToString()
        {
            // "0.######" keeps at most six decimals and drops trailing zeros: 1.5 gives "1.5", 2.0
            // gives "2", 0.1234567 gives "0.123457".
            return Value.ToString("0.######", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A PDF boolean.
    /// </summary>
    public sealed class PdfBoolean : PdfItem
    {
        public PdfBoolean(bool value)
        {
            Value = value;
        }

        public bool Value { get; }

        public override string ToString()
        {
            return Value ? "true" : "false";
        }
    }

    /// <summary>
    /// The PDF null object.
    /// </summary>
    public sealed class PdfNull : PdfItem
    {
        /// <summary>
        /// The single shared instance; the private constructor keeps it the only one.
        /// </summary>
        public static readonly PdfNull Value = new PdfNull();

        private PdfNull()
        {
        }

        public override string ToString()
        {
            return "null";
        }
    }
}
