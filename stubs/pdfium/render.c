/* Stands in for FPDF_RenderPage, FPDF_SetPrintMode and FPDF_GetPageDisplayMatrix, which the stock
 * libpdfium for Linux lacks (the first two are Windows device-context calls there).
 * - FPDF_RenderPage(dc, ...): there is no device context on Linux; dc is taken as an FPDF_BITMAP
 *   and the page is drawn with the stock FPDF_RenderPageBitmap; *lastError gets FPDF_GetLastError().
 * - FPDF_SetPrintMode: remembers the mode and returns true (the stock engine has no print modes
 *   on Linux; bitmaps are what PdfPrintingNet prints).
 * - FPDF_GetPageDisplayMatrix: the matrix from page points to device pixels for an unrotated page
 *   drawn at (startX, startY) with dpiX/dpiY: devX = aX*x + bX*y + cX, devY = aY*x + bY*y + cY,
 *   from the stock FPDF_GetPageHeightF. pageSizeX is not used. */
#include "fpdfview.h"

static int print_mode;

FPDF_EXPORT void FPDF_CALLCONV FPDF_RenderPage(FPDF_BITMAP dc, FPDF_PAGE page, int start_x, int start_y,
	int size_x, int size_y, int rotate, int flags, int* lastError)
{
	FPDF_RenderPageBitmap(dc, page, start_x, start_y, size_x, size_y, rotate, flags);
	if (lastError)
		*lastError = (int)FPDF_GetLastError();
}

FPDF_EXPORT int FPDF_CALLCONV FPDF_SetPrintMode(int mode)
{
	print_mode = mode;
	return 1;
}

FPDF_EXPORT void FPDF_CALLCONV FPDF_GetPageDisplayMatrix(FPDF_PAGE page, int dpiX, int dpiY, int startX,
	int startY, int pageSizeX, double* aX, double* bX, double* cX, double* aY, double* bY, double* cY)
{
	double sx = dpiX / 72.0, sy = dpiY / 72.0;
	*aX = sx; *bX = 0; *cX = startX;
	*aY = 0; *bY = -sy; *cY = startY + FPDF_GetPageHeightF(page) * sy;
}
