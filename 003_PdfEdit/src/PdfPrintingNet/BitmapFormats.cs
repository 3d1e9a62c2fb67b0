namespace PdfPrintingNet
{
	/// <summary>
	/// Engine bitmap formats (bits per pixel in the low byte, kind in the high byte).
	/// </summary>
	internal enum BitmapFormats
	{
		FXDIB_Invalid = 0,
		FXDIB_1bppRgb = 0x001,
		FXDIB_8bppRgb = 0x008,
		FXDIB_Rgb = 0x018,
		FXDIB_Rgb32 = 0x020,
		FXDIB_1bppMask = 0x101,
		FXDIB_8bppMask = 0x108,
		FXDIB_8bppRgba = 0x208,
		FXDIB_Rgba = 0x218,
		FXDIB_Argb = 0x220,
		FXDIB_1bppCmyk = 0x401,
		FXDIB_8bppCmyk = 0x408,
		FXDIB_Cmyk = 0x420,
		FXDIB_8bppCmyka = 0x608,
		FXDIB_Cmyka = 0x620,
	}
}
