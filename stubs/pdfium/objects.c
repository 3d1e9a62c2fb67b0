/* Stands in for the page-object exports the stock libpdfium for Linux lacks:
 * - FPDFTextObj_GetFont2: the stock FPDFTextObj_GetFont.
 * - FPDFPageObj_GetBoundingBox(obj, matrix, ...): the stock FPDFPageObj_GetBounds, transformed by
 *   matrix when one is given (box of the four transformed corners). */
#include "fpdf_edit.h"

FPDF_EXPORT FPDF_FONT FPDF_CALLCONV FPDFTextObj_GetFont2(FPDF_PAGEOBJECT text)
{
	return FPDFTextObj_GetFont(text);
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
