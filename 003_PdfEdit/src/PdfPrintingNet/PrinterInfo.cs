/*
 * Holds six float values for a printer's resolution, hard margins and printable area, each read
 * and written through a plain property.
 */
using PdfPrintingNet;
namespace PdfPrintingNet
{
    class PrinterInfo
    {
         float dpiX;

		 float dpiY;

		 float hardMarginX;

		 float hardMarginY;

		 float printableAreaWidth;

		 float printableAreaHeight;
        /// <summary>
        /// Sets nothing, so every value reads 0 until a caller assigns it.
        /// </summary>
        public PrinterInfo()
        {

        }
        /// <summary>
        /// Setters store values as given, with no range check.
        /// </summary>
        public float DpiX { get => dpiX; set => dpiX = value; }
        public float DpiY { get => dpiY; set => dpiY = value; }
        public float HardMarginX { get => hardMarginX; set => hardMarginX = value; }
        public float HardMarginY { get => hardMarginY; set => hardMarginY = value; }
        public float PrintableAreaWidth { get => printableAreaWidth; set => printableAreaWidth = value; }
        public float PrintableAreaHeight { get => printableAreaHeight; set => printableAreaHeight = value; }
    }
}
