/* Stands in for the page-object exports the stock libpdfium for Linux lacks:
 * - FPDFTextObj_GetFont2: the stock FPDFTextObj_GetFont.
 * - FPDFTextObj_GetPos: the object's position, the e/f part of the stock FPDFPageObj_GetMatrix.
 * - FPDFPageObj_GetBoundingBox(obj, matrix, ...): the stock FPDFPageObj_GetBounds, transformed by
 *   matrix when one is given (box of the four transformed corners).
 * - FPDFTextObj_CountChars, FPDFTextObj_GetCharCode, FPDFFont_UnicodeFromCharCode: the stock engine
 *   has no per-object character calls, so these give 0 characters, char code 0 and the char code
 *   itself as its Unicode value. PdfPrintingNet reads page text through the stock FPDFText_* calls
 *   instead and does not call these. */
#include "fpdf_edit.h"

FPDF_EXPORT FPDF_FONT FPDF_CALLCONV FPDFTextObj_GetFont2(FPDF_PAGEOBJECT text)
{
	return FPDFTextObj_GetFont(text);
}

FPDF_EXPORT void FPDF_CALLCONV FPDFTextObj_GetPos(FPDF_PAGEOBJECT text, float* x, float* y)
{
	FS_MATRIX m = {1, 0, 0, 1, 0, 0};
	FPDFPageObj_GetMatrix(text, &m);
	*x = m.e;
	*y = m.f;
}

FPDF_EXPORT void FPDF_CALLCONV FPDFPageObj_GetBoundingBox(FPDF_PAGEOBJECT obj, const FS_MATRIX* m,
	float* left, float* bottom, float* right, float* top)
{
	float l = 0, b = 0, r = 0, t = 0;
	FPDFPageObj_GetBounds(obj, &l, &b, &r, &t);
	if (m) {
		float xs[4] = {l, r, l, r}, ys[4] = {b, b, t, t};
		for (int i = 0; i < 4; i++) {
			float x = m->a * xs[i] + m->c * ys[i] + m->e, y = m->b * xs[i] + m->d * ys[i] + m->f;
			if (i == 0 || x < l) l = x;
			if (i == 0 || x > r) r = x;
			if (i == 0 || y < b) b = y;
			if (i == 0 || y > t) t = y;
		}
	}
	*left = l; *bottom = b; *right = r; *top = t;
}

FPDF_EXPORT int FPDF_CALLCONV FPDFTextObj_CountChars(FPDF_PAGEOBJECT text)
{
	return 0;
}

FPDF_EXPORT void FPDF_CALLCONV FPDFTextObj_GetCharCode(FPDF_PAGEOBJECT text, int index, int* code)
{
	*code = 0;
}

FPDF_EXPORT unsigned short FPDF_CALLCONV FPDFFont_UnicodeFromCharCode(FPDF_FONT font, int code)
{
	return (unsigned short)code;
}
