/*
 * Stand-in for the printer calls of Windows' gdi32.dll and winspool.drv that PdfPrintingNet's raw
 * spooler engines (DocumentPrint, PdfPrintMultiDocument, through PrinterAPI/PrinterData) make:
 * OpenPrinter, ClosePrinter, DocumentProperties, DeviceCapabilities, CreateDC, ResetDC, DeleteDC,
 * GetDeviceCaps, StartDoc, StartPage, EndPage, EndDoc.
 *
 * Printers are the CUPS queues. A printer DC is a libgdiplus graphics context over a page bitmap
 * (white at StartPage), so Graphics.FromHdc(hdc) gives a fresh Graphics on that bitmap for every
 * page, and disposing it leaves the DC alive. The bitmap has 100 dpi, so that its pixel is the
 * hundredth of an inch a printer Graphics counts in (GraphicsUnit.Display). EndPage draws the
 * bitmap as one page of a libgdiplus PostScript graphics context (GdipGetPostScriptGraphicsContext,
 * GdipGetPostScriptSavePage); EndDoc closes the .ps file and hands it to the CUPS queue as one job
 * (cupsPrintFile, titled with DOCINFO.lpszDocName), or leaves it at DOCINFO.lpszOutput when given.
 * The sheet size of a job is that of its first page; later pages are fitted to it.
 * Devices answer plainly: papers Letter, Legal, A4 (default A4, as the CUPS-PDF PPD), one bin,
 * 100 dpi, no hard margins, one copy per page (DC_COPIES 1, so the application makes copies).
 * Strings arrive as UTF-8 (CharSet.Auto on Mono/Linux) and the DEVMODE is the ANSI layout.
 * Failures return what Windows returns and set errno, which Mono reports as the last Win32 error.
 * libgdiplus and libcups are reached with dlopen, so this file needs no headers or link flags
 * beyond the C library.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INVALID_PRINTER_NAME 1801
#define ERROR_GEN_FAILURE 31

#define DPI 100
#define DM_ORIENTATION 0x1
#define DM_PAPERSIZE 0x2
#define DM_PAPERLENGTH 0x4
#define DM_PAPERWIDTH 0x8
#define DM_COPIES 0x100
#define DM_DEFAULTSOURCE 0x200
#define DM_PRINTQUALITY 0x400
#define DM_COLOR 0x800
#define DM_YRESOLUTION 0x2000
#define DM_COLLATE 0x8000

#pragma pack(push, 1)
/* DEVMODEA as PdfPrintingNet.DEVMODE marshals it on Mono/Linux (156 bytes). */
typedef struct {
	char dmDeviceName[32];
	short dmSpecVersion, dmDriverVersion;
	unsigned short dmSize, dmDriverExtra;
	int dmFields;
	short dmOrientation, dmPaperSize, dmPaperLength, dmPaperWidth, dmScale, dmCopies,
	      dmDefaultSource, dmPrintQuality, dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
	char dmFormName[32];
	short dmLogPixels;
	int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency,
	    dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2,
	    dmPanningWidth, dmPanningHeight;
} DEVMODEA;
#pragma pack(pop)

typedef struct {
	int cbSize;
	const char *lpszDocName;
	const char *lpszOutput;
	const char *lpszDatatype;
	unsigned int fwType;
} DOCINFOA;

/* Paper ids, names and sizes in tenths of a millimetre. */
static const struct { short id; const char *name; int w, h; } papers[] = {
	{ 1, "Letter", 2159, 2794 },
	{ 5, "Legal", 2159, 3556 },
	{ 9, "A4", 2100, 2970 },
};
#define PAPER_COUNT 3
#define DEFAULT_PAPER 2
#define MAX_SIDE_PX (3556 * DPI / 254 + 1)

typedef struct dc {
	void *graphics;     /* the HDC: libgdiplus graphics of the page bitmap */
	void *bitmap;
	void *ps;           /* PostScript context of the job, from the first EndPage */
	int ps_landscape;
	char printer[256];
	char title[256];
	char file[4096];
	int to_file;
	int in_doc;
	DEVMODEA devmode;
	struct dc *next;
} dc_t;

static dc_t *dcs;
static int job_counter;

static void *gdiplus(void)
{
	static void *lib;
	if (!lib)
		lib = dlopen("libgdiplus.so.0", RTLD_NOW);
	return lib;
}

static void *cups(void)
{
	static void *lib;
	if (!lib)
		lib = dlopen("libcups.so.2", RTLD_NOW);
	return lib;
}

#define GDIP(name) ((name##_f)dlsym(gdiplus(), #name))
typedef int (*GdipCreateBitmapFromScan0_f)(int, int, int, int, void *, void **);
typedef int (*GdipBitmapSetResolution_f)(void *, float, float);
typedef int (*GdipGetImageGraphicsContext_f)(void *, void **);
typedef int (*GdipGraphicsClear_f)(void *, unsigned int);
typedef int (*GdipDeleteGraphics_f)(void *);
typedef int (*GdipDisposeImage_f)(void *);
typedef int (*GdipGetPostScriptGraphicsContext_f)(const char *, int, int, double, double, void **);
typedef int (*GdipGetPostScriptSavePage_f)(void *);
typedef int (*GdipDrawImageRectRectI_f)(void *, void *, int, int, int, int, int, int, int, int, int, void *, void *, void *);
typedef int (*GdipTranslateWorldTransform_f)(void *, float, float, int);
typedef int (*GdipRotateWorldTransform_f)(void *, float, int);
typedef int (*GdipResetWorldTransform_f)(void *);
typedef int (*GdiplusStartup_f)(uintptr_t *, const void *, void *);

/* Is name a CUPS destination? */
static int printer_exists(const char *name)
{
	typedef void *(*get_f)(void *, const char *, const char *);
	typedef void (*free_f)(int, void *);
	void *dest;
	if (!name || !*name || !cups())
		return 0;
	dest = ((get_f)dlsym(cups(), "cupsGetNamedDest"))(NULL, name, NULL);
	if (!dest)
		return 0;
	((free_f)dlsym(cups(), "cupsFreeDests"))(1, dest);
	return 1;
}

static int paper_index(short id)
{
	int i;
	for (i = 0; i < PAPER_COUNT; i++)
		if (papers[i].id == id)
			return i;
	return -1;
}

static void default_devmode(DEVMODEA *dm, const char *name)
{
	memset(dm, 0, sizeof *dm);
	snprintf(dm->dmDeviceName, sizeof dm->dmDeviceName, "%s", name ? name : "");
	dm->dmSpecVersion = 0x401;
	dm->dmSize = sizeof *dm;
	dm->dmFields = DM_ORIENTATION | DM_PAPERSIZE | DM_PAPERLENGTH | DM_PAPERWIDTH | DM_COPIES
		| DM_DEFAULTSOURCE | DM_PRINTQUALITY | DM_COLOR | DM_YRESOLUTION | DM_COLLATE;
	dm->dmOrientation = 1;
	dm->dmPaperSize = papers[DEFAULT_PAPER].id;
	dm->dmPaperWidth = papers[DEFAULT_PAPER].w;
	dm->dmPaperLength = papers[DEFAULT_PAPER].h;
	dm->dmScale = 100;
	dm->dmCopies = 1;
	dm->dmDefaultSource = 7;
	dm->dmPrintQuality = DPI;
	dm->dmYResolution = DPI;
	dm->dmColor = 2;
	dm->dmCollate = 1;
	snprintf(dm->dmFormName, sizeof dm->dmFormName, "%s", papers[DEFAULT_PAPER].name);
}

/* Paper size of a devmode in pixels, portrait. A known dmPaperSize wins over width/length. */
static void paper_px(const DEVMODEA *dm, int *w, int *h)
{
	int i = paper_index(dm->dmPaperSize);
	int tw = i >= 0 ? papers[i].w : dm->dmPaperWidth;
	int th = i >= 0 ? papers[i].h : dm->dmPaperLength;
	if (tw <= 0 || th <= 0) {
		tw = papers[DEFAULT_PAPER].w;
		th = papers[DEFAULT_PAPER].h;
	}
	*w = tw * DPI / 254;
	*h = th * DPI / 254;
	if (*w > MAX_SIDE_PX)
		*w = MAX_SIDE_PX;
	if (*h > MAX_SIDE_PX)
		*h = MAX_SIDE_PX;
}

/* Page size as drawn (landscape swaps the sides). */
static void page_px(const dc_t *dc, int *w, int *h)
{
	int pw, ph;
	paper_px(&dc->devmode, &pw, &ph);
	if (dc->devmode.dmOrientation == 2) {
		*w = ph;
		*h = pw;
	} else {
		*w = pw;
		*h = ph;
	}
}

static dc_t *find_dc(void *hdc)
{
	dc_t *dc;
	for (dc = dcs; dc; dc = dc->next)
		if (dc->graphics == hdc)
			return dc;
	errno = ERROR_INVALID_HANDLE;
	return NULL;
}

int OpenPrinter(const char *name, void **handle, void *defaults)
{
	if (!handle || !printer_exists(name)) {
		errno = ERROR_INVALID_PRINTER_NAME;
		return 0;
	}
	*handle = strdup(name);
	return 1;
}

int ClosePrinter(void *handle)
{
	free(handle);
	return 1;
}

/* Mode 0 gives the DEVMODE size; DM_OUT_BUFFER (2) writes the default DEVMODE, merged with the
 * input one under DM_IN_BUFFER (8). */
int DocumentProperties(void *hwnd, void *printer, const char *name, DEVMODEA *out, const DEVMODEA *in, unsigned int mode)
{
	if (!printer_exists(name)) {
		errno = ERROR_INVALID_PRINTER_NAME;
		return -1;
	}
	if (mode == 0)
		return sizeof(DEVMODEA);
	if ((mode & 2) && out) {
		if ((mode & 8) && in)
			memmove(out, in, sizeof *out);
		else
			default_devmode(out, name);
	}
	return 1;
}

int DeviceCapabilities(const char *device, const char *port, short capability, void *output, const DEVMODEA *devmode)
{
	int i;
	if (!printer_exists(device)) {
		errno = ERROR_INVALID_PRINTER_NAME;
		return -1;
	}
	switch (capability) {
	case 16: /* DC_PAPERNAMES: 64 chars each */
		for (i = 0; output && i < PAPER_COUNT; i++)
			strncpy((char *)output + 64 * i, papers[i].name, 64);
		return PAPER_COUNT;
	case 2: /* DC_PAPERS */
		for (i = 0; output && i < PAPER_COUNT; i++)
			((short *)output)[i] = papers[i].id;
		return PAPER_COUNT;
	case 3: /* DC_PAPERSIZE: tenths of a millimetre */
		for (i = 0; output && i < PAPER_COUNT; i++) {
			((int *)output)[2 * i] = papers[i].w;
			((int *)output)[2 * i + 1] = papers[i].h;
		}
		return PAPER_COUNT;
	case 12: /* DC_BINNAMES: 24 chars each */
		if (output)
			strncpy((char *)output, "Automatically Select", 24);
		return 1;
	case 6: /* DC_BINS */
		if (output)
			((short *)output)[0] = 7;
		return 1;
	case 13: /* DC_ENUMRESOLUTIONS */
		if (output) {
			((int *)output)[0] = DPI;
			((int *)output)[1] = DPI;
		}
		return 1;
	case 18: /* DC_COPIES */
		return 1;
	default:
		return 0;
	}
}

static int start_gdiplus(void)
{
	struct { unsigned int version; void *callback; int suppress_thread, suppress_codecs; } input = { 1, NULL, 0, 0 };
	uintptr_t token;
	return GDIP(GdiplusStartup)(&token, &input, NULL);
}

void *CreateDC(const char *driver, const char *device, const char *output, const DEVMODEA *devmode)
{
	dc_t *dc;
	int status;
	if (!printer_exists(device)) {
		errno = ERROR_INVALID_PRINTER_NAME;
		return NULL;
	}
	if (!gdiplus()) {
		errno = ERROR_INVALID_HANDLE;
		return NULL;
	}
	dc = calloc(1, sizeof *dc);
	snprintf(dc->printer, sizeof dc->printer, "%s", device);
	if (devmode)
		dc->devmode = *devmode;
	else
		default_devmode(&dc->devmode, device);
	/* Square, so that any paper in either orientation fits without a new HDC. 0x26200A is
	 * PixelFormat32bppARGB; 18 is GdiplusNotInitialized. */
	status = GDIP(GdipCreateBitmapFromScan0)(MAX_SIDE_PX, MAX_SIDE_PX, 0, 0x26200A, NULL, &dc->bitmap);
	if (status == 18 && start_gdiplus() == 0)
		status = GDIP(GdipCreateBitmapFromScan0)(MAX_SIDE_PX, MAX_SIDE_PX, 0, 0x26200A, NULL, &dc->bitmap);
	if (status != 0 || GDIP(GdipBitmapSetResolution)(dc->bitmap, DPI, DPI) != 0
	    || GDIP(GdipGetImageGraphicsContext)(dc->bitmap, &dc->graphics) != 0) {
		if (dc->bitmap)
			GDIP(GdipDisposeImage)(dc->bitmap);
		free(dc);
		errno = ERROR_INVALID_HANDLE;
		return NULL;
	}
	dc->next = dcs;
	dcs = dc;
	return dc->graphics;
}

void *ResetDC(void *hdc, const DEVMODEA *devmode)
{
	dc_t *dc = find_dc(hdc);
	if (!dc)
		return NULL;
	if (devmode)
		dc->devmode = *devmode;
	return hdc;
}

int DeleteDC(void *hdc)
{
	dc_t **link, *dc;
	for (link = &dcs; *link; link = &(*link)->next) {
		if ((*link)->graphics != hdc)
			continue;
		dc = *link;
		*link = dc->next;
		if (dc->ps)
			GDIP(GdipDeleteGraphics)(dc->ps);
		GDIP(GdipDeleteGraphics)(dc->graphics);
		GDIP(GdipDisposeImage)(dc->bitmap);
		free(dc);
		return 1;
	}
	errno = ERROR_INVALID_HANDLE;
	return 0;
}

int GetDeviceCaps(void *hdc, int index)
{
	int w, h;
	dc_t *dc = find_dc(hdc);
	if (!dc)
		return 0;
	page_px(dc, &w, &h);
	switch (index) {
	case 2: /* TECHNOLOGY: DT_RASPRINTER */
		return 2;
	case 8: /* HORZRES */
	case 110: /* PHYSICALWIDTH */
		return w;
	case 10: /* VERTRES */
	case 111: /* PHYSICALHEIGHT */
		return h;
	case 88: /* LOGPIXELSX */
	case 90: /* LOGPIXELSY */
		return DPI;
	case 4: /* HORZSIZE, mm */
		return w * 254 / (DPI * 10);
	case 6: /* VERTSIZE, mm */
		return h * 254 / (DPI * 10);
	default: /* offsets and the rest */
		return 0;
	}
}

int StartDoc(void *hdc, const DOCINFOA *info)
{
	int fd;
	dc_t *dc = find_dc(hdc);
	if (!dc)
		return -1;
	if (!info) {
		errno = ERROR_INVALID_PARAMETER;
		return -1;
	}
	snprintf(dc->title, sizeof dc->title, "%s", info->lpszDocName && *info->lpszDocName ? info->lpszDocName : "Untitled");
	dc->to_file = info->lpszOutput && *info->lpszOutput;
	if (dc->to_file) {
		snprintf(dc->file, sizeof dc->file, "%s", info->lpszOutput);
	} else {
		snprintf(dc->file, sizeof dc->file, "%s/win32-print-XXXXXX", getenv("TMPDIR") ? getenv("TMPDIR") : "/tmp");
		fd = mkstemp(dc->file);
		if (fd < 0)
			return -1;
		close(fd);
	}
	dc->in_doc = 1;
	return ++job_counter;
}

int StartPage(void *hdc)
{
	dc_t *dc = find_dc(hdc);
	if (!dc || !dc->in_doc)
		return 0;
	GDIP(GdipResetWorldTransform)(dc->graphics);
	GDIP(GdipGraphicsClear)(dc->graphics, 0xFFFFFFFF);
	return 1;
}

/* Adds the bitmap as a page of the job's PostScript file (points; 72 per inch). */
int EndPage(void *hdc)
{
	int w, h, sheet_w, sheet_h, landscape;
	dc_t *dc = find_dc(hdc);
	if (!dc || !dc->in_doc)
		return 0;
	page_px(dc, &w, &h);
	landscape = w > h;
	if (!dc->ps) {
		dc->ps_landscape = landscape;
		if (GDIP(GdipGetPostScriptGraphicsContext)(dc->file, w * 72 / DPI, h * 72 / DPI, DPI, DPI, &dc->ps) != 0) {
			dc->ps = NULL;
			return 0;
		}
	}
	paper_px(&dc->devmode, &sheet_w, &sheet_h);
	if (dc->ps_landscape) {
		int t = sheet_w;
		sheet_w = sheet_h;
		sheet_h = t;
	}
	sheet_w = sheet_w * 72 / DPI;
	sheet_h = sheet_h * 72 / DPI;
	if (landscape != dc->ps_landscape) {
		/* A page turned against the sheet: rotate it a quarter turn onto the sheet. */
		GDIP(GdipTranslateWorldTransform)(dc->ps, (float)sheet_w, 0, 0);
		GDIP(GdipRotateWorldTransform)(dc->ps, 90, 0);
		GDIP(GdipDrawImageRectRectI)(dc->ps, dc->bitmap, 0, 0, sheet_h, sheet_w, 0, 0, w, h, 2, NULL, NULL, NULL);
		GDIP(GdipResetWorldTransform)(dc->ps);
	} else {
		GDIP(GdipDrawImageRectRectI)(dc->ps, dc->bitmap, 0, 0, sheet_w, sheet_h, 0, 0, w, h, 2, NULL, NULL, NULL);
	}
	GDIP(GdipGetPostScriptSavePage)(dc->ps);
	return 1;
}

/* Closes the file and queues it, unless the job was printed to a file. */
int EndDoc(void *hdc)
{
	typedef int (*print_f)(const char *, const char *, const char *, int, void *);
	int job = 1;
	dc_t *dc = find_dc(hdc);
	if (!dc || !dc->in_doc)
		return -1;
	dc->in_doc = 0;
	if (dc->ps) {
		GDIP(GdipDeleteGraphics)(dc->ps);
		dc->ps = NULL;
		if (!dc->to_file) {
			job = cups() ? ((print_f)dlsym(cups(), "cupsPrintFile"))(dc->printer, dc->file, dc->title, 0, NULL) : 0;
			if (job <= 0)
				errno = ERROR_GEN_FAILURE;
		}
	}
	if (!dc->to_file)
		unlink(dc->file);
	return job > 0 ? job : -1;
}
