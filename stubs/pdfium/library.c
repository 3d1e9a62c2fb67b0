/* Stands in for FPDF_AddRef and FPDF_Release, which the engine the code was written for exports
 * and the stock libpdfium (NuGet bblanchon.PDFium.Linux) lacks: a reference count over the stock
 * FPDF_InitLibrary / FPDF_DestroyLibrary (the first AddRef starts the engine, the last Release
 * stops it). Callers serialise calls (PdfPrintingNet takes one lock around engine calls). */
#include "fpdfview.h"

static int refs;

FPDF_EXPORT void FPDF_CALLCONV FPDF_AddRef(void)
{
	if (refs++ == 0)
		FPDF_InitLibrary();
}

FPDF_EXPORT void FPDF_CALLCONV FPDF_Release(void)
{
	if (refs > 0 && --refs == 0)
		FPDF_DestroyLibrary();
}
