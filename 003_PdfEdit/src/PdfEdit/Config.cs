namespace PdfEdit
{
    /// <summary>
    /// Common number formatting
    /// </summary>
    internal static class Config
    {
        /* Decimal separator in general is culture specific, the '.' here 
         * is just a placeholder; the culture is ignored in ToString(fmt) invocations
         *  - all internal PDF values use a decimal dot!
         */

        public const string SignificantFigures2 = "0.##";
        /// <summary>
        /// The digit counts are decimal places, not significant figures: 1234.56789 with "0.###"
        /// gives "1234.568" and with "0.##" gives "1234.57".
        /// </summary>
        public const string SignificantFigures3 = "0.###";
        public const string SignificantFigures4 = "0.####";
        public const string SignificantFigures7 = "0.#######";
        public const string SignificantFigures10 = "0.##########";
        /// <summary>
        /// At least one decimal is always written: 2 gives "2.0", 2.125 gives "2.125".
        /// </summary>
        public const string SignificantFigures1Plus9 = "0.0#########";
    }
}
