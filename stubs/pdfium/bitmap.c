/* Stands in for FPDFBitmap_GetBPP, FPDFBitmap_GetPaletteSize and FPDFBitmap_GetPaletteEntry, which
 * the stock libpdfium for Linux lacks, from the stock FPDFBitmap_GetFormat: gray bitmaps are 8 bits
 * with a 256-entry gray palette (ARGB 0xFFiiiiii), BGR 24 bits, BGRx/BGRA 32 bits, no palette. */
#include "fpdfview.h"

FPDF_EXPORT int FPDF_CALLCONV FPDFBitmap_GetBPP(FPDF_BITMAP bitmap)
{
	switch (FPDFBitmap_GetFormat(bitmap)) {
	case FPDFBitmap_Gray: return 8;
	case FPDFBitmap_BGR: return 24;
	case FPDFBitmap_BGRx: case FPDFBitmap_BGRA: case FPDFBitmap_BGRA_Premul: return 32;
	default: return 0;
	}
}

FPDF_EXPORT int FPDF_CALLCONV FPDFBitmap_GetPaletteSize(FPDF_BITMAP bitmap)
{
	return FPDFBitmap_GetFormat(bitmap) == FPDFBitmap_Gray ? 256 : 0;
}

FPDF_EXPORT int FPDF_CALLCONV FPDFBitmap_GetPaletteEntry(FPDF_BITMAP bitmap, int index)
{
	return (int)(0xFF000000u | (unsigned)(index & 0xFF) * 0x010101u);
}
