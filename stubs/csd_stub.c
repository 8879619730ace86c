/*
 * Stand-in for the document scanner and its driver Csd.dll, which no machine here has.
 * Built as libCsd.so, it exports the calls that ScanCRNet's UnsafeNativeMethods declares and
 * answers them from what the caller passes, as one scanner on USB with a feeder would. The feeder
 * holds CSD_FEEDER documents (default 3) from each probe on. TIFF and JPEG work is handed to
 * libtiff and libjpeg. README.md lists the parameter numbers and the device list's layout.
 */
#include <pthread.h>
#include <setjmp.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <jpeglib.h>
#include <tiffio.h>

/* Csd.CODE */
enum { OK = 0, NOPAGE = 1, NODEVICE = 2, BADPARMNO = 3, BADFILE = 4, BADPARM = 5, NOPAPER = 6,
	NOMEM = 26, NOTFINDMODULE = 1001 };
/* Csd.IMGTYPE and Csd.COMP */
enum { T_TIFF = 1, T_JPEG = 2, T_BMP = 8 };
enum { C_NONE = 0, C_MH = 1, C_MR = 2, C_MMR = 3, C_JPEG = 4 };
/* Csd.ReasonOfCallBack, Csd.DISCO, Csd.FEEDER, Csd.UPLOADParams */
enum { SCAN_COMPLETE = 1, DOC_READ = 2, UPLOADPROGRESS = 6 };
enum { DISCO_AUTO = 1, DISCO_SERIAL = 4, DISCO_DEVNAME = 5, AREA_IPV4 = 1024, AREA_USB = 2048 };
enum { DUPLEX = 1, USE_CALLBACK = 2 };

/* The parameter numbers of this stand-in (README.md). */
enum { PAR_MODE = 1, PAR_XRESOLUTION, PAR_YRESOLUTION, PAR_FEEDER, PAR_DOCCOUNT, PAR_IMPRINTER,
	PAR_IMPSTRING, PAR_SCANCALLBACK = 20, PAR_SCANCALLBACKEX, PAR_KEYCALLBACK, PAR_LOGGING, PAR_COUNT };

/* long and DWORD are 32-bit, as the driver has them on Windows. */
typedef struct {
	size_t cbSize;
	unsigned char *lpImage;
	int32_t lXpos, lYpos, lWidth, lHeight, lSync;
	size_t tImageSize;
	int32_t lBps, lSpp;
	uint32_t dwRGBOrder;
	int32_t lXResolution, lYResolution;
} CEIIMAGEINFO;

typedef struct {
	size_t cbSize;
	int32_t nFileType, nCompType, nPage, nJpegQuality;
} CEIIMAGEFILEINFO;

typedef struct {
	size_t cbSize;
	const char *lpszFileName;
	int32_t dwFlags;
} UPLOADFIRMWAREINFO;

typedef void (*SCANCALLBACK)(int dwReason, int lParam, int nStatus);

static const char DRIVER_NAME[] = "CsdStub", DRIVER_VERSION[] = "1.0.0";
static const char SCANNER_NAME[] = "CsdStub Scanner", SERIAL[] = "STUB0001";
/* The stand-in's document is a 4 x 6 inch card. */
enum { DOC_WIDTH_IN = 4, DOC_HEIGHT_IN = 6 };

static intptr_t par[PAR_COUNT] = { [PAR_MODE] = 1, [PAR_XRESOLUTION] = 200, [PAR_YRESOLUTION] = 200 };
static char impstring[256];
static char device_list[256];

static int session, feeder, scanning, stopped, pending, fed, pageno;

/* Buffers the stand-in made, so that ReleaseImage and in-place work free only those. */
struct owned { void *p; struct owned *next; };
static struct owned *owned;
/* The last output of CompImage or DecompImage: the next one frees it, so callers need not. */
static void *work;

static void *stub_alloc(size_t n)
{
	struct owned *o = malloc(sizeof *o);
	if (!o || !(o->p = malloc(n ? n : 1))) {
		free(o);
		return NULL;
	}
	o->next = owned;
	owned = o;
	return o->p;
}

static int stub_free(void *p)
{
	for (struct owned **o = &owned; *o; o = &(*o)->next) {
		if ((*o)->p == p) {
			struct owned *d = *o;
			*o = d->next;
			free(d->p);
			free(d);
			if (p == work)
				work = NULL;
			return 1;
		}
	}
	return 0;
}

static void notify(int reason, int lParam, int status)
{
	if (par[PAR_SCANCALLBACK])
		((SCANCALLBACK)par[PAR_SCANCALLBACK])(reason, lParam, status);
}

/* ---- images ---- */

static int depth_ok(int bps, int spp)
{
	return (bps == 1 && spp == 1) || (bps == 8 && (spp == 1 || spp == 3));
}

static int line_bytes(int width, int bps, int spp)
{
	return (width * bps * spp + 7) / 8;
}

/* A white image in a new buffer (the old one stays the caller's). In 1-bit images a set bit is black. */
static int make_image(CEIIMAGEINFO *img, int width, int height, int bps, int spp)
{
	if (width <= 0 || height <= 0 || !depth_ok(bps, spp))
		return BADPARM;
	int sync = line_bytes(width, bps, spp);
	unsigned char *p = stub_alloc((size_t)sync * height);
	if (!p)
		return NOMEM;
	memset(p, bps == 1 ? 0 : 0xFF, (size_t)sync * height);
	img->lpImage = p;
	img->lXpos = img->lYpos = 0;
	img->lWidth = width;
	img->lHeight = height;
	img->lSync = sync;
	img->tImageSize = (size_t)sync * height;
	img->lBps = bps;
	img->lSpp = spp;
	img->dwRGBOrder = 0;
	return OK;
}

static void set_pixel(CEIIMAGEINFO *img, int x, int y, const unsigned char rgb[3])
{
	unsigned char *line = img->lpImage + (size_t)y * img->lSync;
	int gray = (rgb[0] + rgb[1] + rgb[2]) / 3;
	if (img->lBps == 1) {
		if (gray < 128)
			line[x / 8] |= 0x80 >> (x % 8);
	} else if (img->lSpp == 1) {
		line[x] = gray;
	} else {
		memcpy(line + 3 * x, rgb, 3);
	}
}

/* Page n: a checkerboard whose cell size and colours change from page to page. */
static void draw_page(CEIIMAGEINFO *img, int n)
{
	static const unsigned char ink[3][3] = { { 200, 20, 20 }, { 20, 140, 40 }, { 30, 40, 200 } };
	static const unsigned char white[3] = { 255, 255, 255 };
	int cell = 8 * (n % 4 + 1);
	for (int y = 0; y < img->lHeight; y++)
		for (int x = 0; x < img->lWidth; x++) {
			int cx = x / cell, cy = y / cell;
			set_pixel(img, x, y, (cx + cy) % 2 ? white : ink[(cx + n) % 3]);
		}
}

/* ---- files: TIFF, JPEG and BMP ---- */

static void put16(unsigned char *p, int v) { p[0] = v; p[1] = v >> 8; }
static void put32(unsigned char *p, int v) { put16(p, v); put16(p + 2, v >> 16); }
static int get16(const unsigned char *p) { return p[0] | p[1] << 8; }
static int get32(const unsigned char *p) { return get16(p) | get16(p + 2) << 16; }

static int save_tiff(const CEIIMAGEINFO *img, const char *path, int page, int comp)
{
	TIFF *t = TIFFOpen(path, page > 0 ? "a" : "w");
	if (!t)
		return BADFILE;
	TIFFSetField(t, TIFFTAG_IMAGEWIDTH, img->lWidth);
	TIFFSetField(t, TIFFTAG_IMAGELENGTH, img->lHeight);
	TIFFSetField(t, TIFFTAG_BITSPERSAMPLE, img->lBps);
	TIFFSetField(t, TIFFTAG_SAMPLESPERPIXEL, img->lSpp);
	TIFFSetField(t, TIFFTAG_PLANARCONFIG, PLANARCONFIG_CONTIG);
	TIFFSetField(t, TIFFTAG_PHOTOMETRIC, img->lSpp == 3 ? PHOTOMETRIC_RGB
		: img->lBps == 1 ? PHOTOMETRIC_MINISWHITE : PHOTOMETRIC_MINISBLACK);
	TIFFSetField(t, TIFFTAG_COMPRESSION, comp == C_MMR ? COMPRESSION_CCITTFAX4 : COMPRESSION_NONE);
	TIFFSetField(t, TIFFTAG_ROWSPERSTRIP, img->lHeight);
	TIFFSetField(t, TIFFTAG_RESOLUTIONUNIT, RESUNIT_INCH);
	TIFFSetField(t, TIFFTAG_XRESOLUTION, (float)img->lXResolution);
	TIFFSetField(t, TIFFTAG_YRESOLUTION, (float)img->lYResolution);
	int code = OK;
	for (int y = 0; y < img->lHeight && code == OK; y++)
		if (TIFFWriteScanline(t, img->lpImage + (size_t)y * img->lSync, y, 0) < 0)
			code = BADFILE;
	TIFFClose(t);
	return code;
}

static int load_tiff(CEIIMAGEINFO *img, const char *path, int page, int *comp)
{
	TIFF *t = TIFFOpen(path, "r");
	if (!t)
		return BADFILE;
	uint32_t w = 0, h = 0;
	uint16_t bps = 1, spp = 1, photometric = 0, compression = 1, planar = PLANARCONFIG_CONTIG;
	float xres = 0, yres = 0;
	int code = TIFFSetDirectory(t, page) ? OK : BADPARM, made = 0;
	if (code == OK) {
		TIFFGetField(t, TIFFTAG_IMAGEWIDTH, &w);
		TIFFGetField(t, TIFFTAG_IMAGELENGTH, &h);
		TIFFGetFieldDefaulted(t, TIFFTAG_BITSPERSAMPLE, &bps);
		TIFFGetFieldDefaulted(t, TIFFTAG_SAMPLESPERPIXEL, &spp);
		TIFFGetFieldDefaulted(t, TIFFTAG_PLANARCONFIG, &planar);
		TIFFGetField(t, TIFFTAG_PHOTOMETRIC, &photometric);
		TIFFGetField(t, TIFFTAG_COMPRESSION, &compression);
		TIFFGetField(t, TIFFTAG_XRESOLUTION, &xres);
		TIFFGetField(t, TIFFTAG_YRESOLUTION, &yres);
		code = planar == PLANARCONFIG_CONTIG ? make_image(img, w, h, bps, spp) : BADFILE;
		made = code == OK;
	}
	for (uint32_t y = 0; code == OK && y < h; y++) {
		unsigned char *line = img->lpImage + (size_t)y * img->lSync;
		if (TIFFReadScanline(t, line, y, 0) < 0)
			code = BADFILE;
		/* Raw 1-bit images have black as 1, gray ones black as 0. */
		if (spp == 1 && (photometric == PHOTOMETRIC_MINISBLACK) == (bps == 1))
			for (int i = 0; i < img->lSync; i++)
				line[i] = ~line[i];
	}
	TIFFClose(t);
	if (code != OK) {
		if (made)
			stub_free(img->lpImage);
		return code;
	}
	img->lXResolution = (int)(xres + 0.5f);
	img->lYResolution = (int)(yres + 0.5f);
	*comp = compression == COMPRESSION_CCITTFAX4 ? C_MMR : compression == COMPRESSION_CCITTFAX3 ? C_MR
		: compression == COMPRESSION_CCITTRLE ? C_MH
		: compression == COMPRESSION_JPEG || compression == COMPRESSION_OJPEG ? C_JPEG : C_NONE;
	return OK;
}

/* libjpeg's own error handler ends the process; this one returns to the call instead. */
struct jpeg_failure { struct jpeg_error_mgr mgr; jmp_buf back; };

static void jpeg_fail(j_common_ptr cinfo)
{
	longjmp(((struct jpeg_failure *)cinfo->err)->back, 1);
}

static int save_jpeg(const CEIIMAGEINFO *img, const char *path, int quality)
{
	FILE *f = fopen(path, "wb");
	if (!f)
		return BADFILE;
	struct jpeg_compress_struct c;
	struct jpeg_failure err;
	c.err = jpeg_std_error(&err.mgr);
	err.mgr.error_exit = jpeg_fail;
	if (setjmp(err.back)) {
		jpeg_destroy_compress(&c);
		fclose(f);
		return BADFILE;
	}
	jpeg_create_compress(&c);
	jpeg_stdio_dest(&c, f);
	c.image_width = img->lWidth;
	c.image_height = img->lHeight;
	c.input_components = img->lSpp;
	c.in_color_space = img->lSpp == 3 ? JCS_RGB : JCS_GRAYSCALE;
	jpeg_set_defaults(&c);
	jpeg_set_quality(&c, quality > 0 ? quality : 75, TRUE);
	c.density_unit = 1;
	c.X_density = img->lXResolution;
	c.Y_density = img->lYResolution;
	jpeg_start_compress(&c, TRUE);
	while (c.next_scanline < c.image_height) {
		JSAMPROW row = img->lpImage + (size_t)c.next_scanline * img->lSync;
		jpeg_write_scanlines(&c, &row, 1);
	}
	jpeg_finish_compress(&c);
	jpeg_destroy_compress(&c);
	return fclose(f) ? BADFILE : OK;
}

static int load_jpeg(CEIIMAGEINFO *img, FILE *f)
{
	struct jpeg_decompress_struct d;
	struct jpeg_failure err;
	d.err = jpeg_std_error(&err.mgr);
	err.mgr.error_exit = jpeg_fail;
	volatile int code = BADFILE;
	if (setjmp(err.back)) {
		jpeg_destroy_decompress(&d);
		if (code == OK)
			stub_free(img->lpImage);
		return BADFILE;
	}
	jpeg_create_decompress(&d);
	jpeg_stdio_src(&d, f);
	jpeg_read_header(&d, TRUE);
	d.out_color_space = d.num_components == 1 ? JCS_GRAYSCALE : JCS_RGB;
	jpeg_start_decompress(&d);
	code = make_image(img, d.output_width, d.output_height, 8, d.output_components);
	while (code == OK && d.output_scanline < d.output_height) {
		JSAMPROW row = img->lpImage + (size_t)d.output_scanline * img->lSync;
		jpeg_read_scanlines(&d, &row, 1);
	}
	/* Density in dots per centimetre (unit 2) is turned into dots per inch. */
	img->lXResolution = d.density_unit == 2 ? d.X_density * 254 / 100 : d.density_unit ? d.X_density : 0;
	img->lYResolution = d.density_unit == 2 ? d.Y_density * 254 / 100 : d.density_unit ? d.Y_density : 0;
	if (code == OK)
		jpeg_finish_decompress(&d);
	jpeg_destroy_decompress(&d);
	return code;
}

/* BMP: bottom-up rows padded to 4 bytes; 1-bit and 8-bit gray with a palette, colour as BGR. */
static int save_bmp(const CEIIMAGEINFO *img, const char *path)
{
	int colours = img->lSpp == 3 ? 0 : 1 << img->lBps;
	int stride = (line_bytes(img->lWidth, img->lBps, img->lSpp) + 3) & ~3;
	int offset = 54 + 4 * colours;
	unsigned char head[54] = { 'B', 'M' }, entry[4] = { 0 }, *row = calloc(1, stride);
	FILE *f = fopen(path, "wb");
	if (!f || !row) {
		if (f)
			fclose(f);
		free(row);
		return f ? NOMEM : BADFILE;
	}
	put32(head + 2, offset + stride * img->lHeight);
	put32(head + 10, offset);
	put32(head + 14, 40);
	put32(head + 18, img->lWidth);
	put32(head + 22, img->lHeight);
	put16(head + 26, 1);
	put16(head + 28, img->lBps * img->lSpp);
	put32(head + 38, (int)(img->lXResolution * 39.3701 + 0.5));
	put32(head + 42, (int)(img->lYResolution * 39.3701 + 0.5));
	put32(head + 46, colours);
	fwrite(head, 1, sizeof head, f);
	/* The 1-bit palette puts white at index 0, since a set bit is black. */
	for (int i = 0; i < colours; i++) {
		memset(entry, img->lBps == 1 ? (i ? 0 : 255) : i, 3);
		fwrite(entry, 1, 4, f);
	}
	for (int y = img->lHeight - 1; y >= 0; y--) {
		const unsigned char *line = img->lpImage + (size_t)y * img->lSync;
		memcpy(row, line, img->lSync);
		for (int x = 0; img->lSpp == 3 && x < img->lWidth; x++) {
			row[3 * x] = line[3 * x + 2];
			row[3 * x + 2] = line[3 * x];
		}
		fwrite(row, 1, stride, f);
	}
	free(row);
	return fclose(f) ? BADFILE : OK;
}

static int load_bmp(CEIIMAGEINFO *img, FILE *f)
{
	unsigned char head[54], palette[1024];
	if (fread(head, 1, sizeof head, f) != sizeof head || get32(head + 30) != 0)
		return BADFILE;
	int width = get32(head + 18), height = get32(head + 22), bits = get16(head + 28);
	int colours = bits > 8 ? 0 : get32(head + 46) ? get32(head + 46) : 1 << bits;
	if (colours > 256 || fread(palette, 4, colours, f) != (size_t)colours)
		return BADFILE;
	int code = make_image(img, width, height < 0 ? -height : height, bits == 24 ? 8 : bits, bits == 24 ? 3 : 1);
	if (code != OK)
		return BADFILE;
	int stride = (img->lSync + 3) & ~3;
	unsigned char *row = malloc(stride);
	fseek(f, get32(head + 10), SEEK_SET);
	for (int i = 0; i < img->lHeight && code == OK; i++) {
		unsigned char *line = img->lpImage + (size_t)(height < 0 ? i : img->lHeight - 1 - i) * img->lSync;
		if (!row || fread(row, 1, stride, f) != (size_t)stride) {
			code = BADFILE;
			break;
		}
		for (int x = 0; x < img->lSync; x++) {
			const unsigned char *e = palette + 4 * row[x];
			/* Palette entries are BGR; a 1-bit image whose index 0 is dark is turned over. */
			line[x] = bits == 24 ? row[x - x % 3 + 2 - x % 3] : bits == 8 ? (e[0] + e[1] + e[2]) / 3
				: palette[1] > 127 ? row[x] : ~row[x];
		}
	}
	free(row);
	if (code != OK) {
		stub_free(img->lpImage);
		return code;
	}
	img->lXResolution = (int)(get32(head + 38) / 39.3701 + 0.5);
	img->lYResolution = (int)(get32(head + 42) / 39.3701 + 0.5);
	return OK;
}

/* Writes the file type asked for; *comp < 0 lets the stand-in choose the compression. */
static int save_file(const CEIIMAGEINFO *img, const char *path, int page, int type, int *comp, int quality)
{
	int binary = img->lBps == 1;
	if (!path || !img->lpImage || img->lWidth <= 0 || img->lHeight <= 0 || !depth_ok(img->lBps, img->lSpp))
		return BADPARM;
	if (type == T_TIFF) {
		if (*comp < 0)
			*comp = binary ? C_MMR : C_NONE;
		if (*comp != C_NONE && !(*comp == C_MMR && binary))
			return BADPARM;
		return save_tiff(img, path, page, *comp);
	}
	if (type == T_JPEG && !binary && (*comp < 0 || *comp == C_JPEG)) {
		*comp = C_JPEG;
		return save_jpeg(img, path, quality);
	}
	if (type == T_BMP && *comp <= C_NONE) {
		*comp = C_NONE;
		return save_bmp(img, path);
	}
	return BADPARM;
}

/* Reads a TIFF, JPEG or BMP file, told apart by its first bytes, into a new raw image. */
static int load_file(CEIIMAGEINFO *img, const char *path, int page, int32_t *type, int32_t *comp)
{
	unsigned char magic[2] = { 0 };
	FILE *f = path ? fopen(path, "rb") : NULL;
	if (!f)
		return BADFILE;
	int code = BADFILE;
	if (fread(magic, 1, 2, f) == 2 && fseek(f, 0, SEEK_SET) == 0) {
		if ((magic[0] == 'I' && magic[1] == 'I') || (magic[0] == 'M' && magic[1] == 'M')) {
			*type = T_TIFF;
			code = load_tiff(img, path, page, comp);
		} else if (magic[0] == 0xFF && magic[1] == 0xD8) {
			*type = T_JPEG;
			*comp = C_JPEG;
			code = page == 0 ? load_jpeg(img, f) : BADPARM;
		} else if (magic[0] == 'B' && magic[1] == 'M') {
			*type = T_BMP;
			*comp = C_NONE;
			code = page == 0 ? load_bmp(img, f) : BADPARM;
		}
	}
	fclose(f);
	return code;
}

static char *temp_path(char path[32])
{
	strcpy(path, "/tmp/csdstubXXXXXX");
	int fd = mkstemp(path);
	if (fd < 0)
		return NULL;
	close(fd);
	return path;
}

/* The image takes a new buffer; the old one goes if the stand-in made it. */
static void replace_buffer(CEIIMAGEINFO *img, unsigned char *p, size_t size)
{
	stub_free(img->lpImage);
	if (work != img->lpImage)
		stub_free(work);
	img->lpImage = work = p;
	img->tImageSize = size;
}

/* ---- the driver's calls ---- */

int CsdGetDriverName(char *lpszDriverName, char *lpszVersion)
{
	if (!lpszDriverName || !lpszVersion)
		return BADPARM;
	strcpy(lpszDriverName, DRIVER_NAME);
	strcpy(lpszVersion, DRIVER_VERSION);
	return OK;
}

int CsdGetScannerName(char *lpszScannerName)
{
	if (!session)
		return NODEVICE;
	if (!lpszScannerName)
		return BADPARM;
	strcpy(lpszScannerName, SCANNER_NAME);
	return OK;
}

int CsdProbe(void)
{
	const char *n = getenv("CSD_FEEDER");
	feeder = n && *n ? atoi(n) : 3;
	if (feeder < 0)
		feeder = 0;
	session = 1;
	scanning = 0;
	return OK;
}

int CsdProbeEx(const char *driverName)
{
	if (!driverName || strcmp(driverName, DRIVER_NAME) != 0)
		return NOTFINDMODULE;
	return CsdProbe();
}

/* The scanner is on USB: a search limited to the network finds nothing. */
static int usb_searched(unsigned dwType)
{
	return !(dwType & AREA_IPV4) || (dwType & AREA_USB);
}

int CsdProbe2(const char *paramstring, unsigned paramtype)
{
	int method = paramtype & 0xFF;
	const char *want = method == DISCO_DEVNAME ? SCANNER_NAME : method == DISCO_SERIAL ? SERIAL : NULL;
	if (!usb_searched(paramtype) || (method != DISCO_AUTO && (!want || !paramstring || strcmp(paramstring, want))))
		return NODEVICE;
	return CsdProbe();
}

int CsdTerminate(void)
{
	if (!session)
		return NODEVICE;
	session = scanning = 0;
	return OK;
}

int CsdGetDeviceList(unsigned dwType, unsigned *countofdevices, char **hLoc)
{
	if (!countofdevices || !hLoc)
		return BADPARM;
	memset(device_list, 0, sizeof device_list);
	*countofdevices = 0;
	if (usb_searched(dwType)) {
		snprintf(device_list, sizeof device_list - 1, "USB;%s;%s", SCANNER_NAME, SERIAL);
		*countofdevices = 1;
	}
	*hLoc = device_list;
	return OK;
}

static const char *code_text(int code)
{
	static const char *texts[] = { "Success", "No more pages", "No scanner is connected",
		"Unknown parameter number", "File error", "Bad parameter value", "No paper in the feeder",
		"Paper jam", "Cover open", "The scanner was powered on", "Bad file (0)", "Bad file (1)",
		"Count only", "Page count mismatch", "Scan aborted", "Resolution not available",
		"Scanner not ready", "Hardware error", "Scanner not selected", "New file", "Double feed",
		"Skewed feed", "End of film", "No camera", "Bad log file", "Film error", "Out of memory",
		"Unknown error", "End of page", "Cancelled", "No cartridge", "Too many pages counted",
		"Too few pages counted", "Staple detected", "Output tray full", "Timed out" };
	static const char *software[] = { "Software error", "Driver module not found", "Driver busy" };
	if (code >= 0 && code < (int)(sizeof texts / sizeof *texts))
		return texts[code];
	if (code >= 1000 && code < 1000 + (int)(sizeof software / sizeof *software))
		return software[code - 1000];
	return NULL;
}

/* A buffer too small for the text (ERR_OUT_OF_LIMIT included) is told the size it needs. */
int CsdFormatString(int nCode, char *lpString, int32_t *lMaxLen)
{
	const char *text = code_text(nCode);
	if (!text || !lMaxLen)
		return BADPARM;
	int need = (int)strlen(text) + 1;
	if (!lpString || *lMaxLen < need) {
		*lMaxLen = need;
		return BADPARM;
	}
	strcpy(lpString, text);
	return OK;
}

static int known(unsigned n)
{
	return (n >= PAR_MODE && n <= PAR_IMPSTRING) || (n >= PAR_SCANCALLBACK && n < PAR_COUNT);
}

int CsdParSet(unsigned uiParam, intptr_t lpParam)
{
	int32_t v = (int32_t)lpParam;
	if (!known(uiParam))
		return BADPARMNO;
	switch (uiParam) {
	case PAR_MODE:
		if (v < 1 || (v > 4 && v < 8) || v > 16)
			return BADPARM;
		break;
	case PAR_XRESOLUTION:
	case PAR_YRESOLUTION:
		if (v < 50 || v > 1200)
			return BADPARM;
		break;
	case PAR_FEEDER:
		if (v < 0 || v > 2)
			return BADPARM;
		break;
	case PAR_DOCCOUNT:
		if (v < 0)
			return BADPARM;
		break;
	case PAR_IMPRINTER:
		v = v != 0;
		break;
	case PAR_IMPSTRING:
		if (!lpParam)
			return BADPARM;
		snprintf(impstring, sizeof impstring, "%s", (const char *)lpParam);
		return OK;
	default:
		par[uiParam] = lpParam;
		return OK;
	}
	par[uiParam] = v;
	return OK;
}

int CsdParGet(unsigned uiParam, void *lpParam)
{
	if (!known(uiParam))
		return BADPARMNO;
	if (!lpParam)
		return BADPARM;
	if (uiParam == PAR_IMPSTRING)
		strcpy(lpParam, impstring);
	else if (uiParam >= PAR_SCANCALLBACK)
		*(intptr_t *)lpParam = par[uiParam];
	else
		*(int32_t *)lpParam = (int32_t)par[uiParam];
	return OK;
}

/* Feeds the next document once the sides of the last one are taken; the sides left to take. */
static int feed(void)
{
	if (pending == 0 && !stopped && feeder > 0 && (par[PAR_DOCCOUNT] == 0 || fed < par[PAR_DOCCOUNT])) {
		feeder--;
		fed++;
		pending = par[PAR_FEEDER] == DUPLEX ? 2 : 1;
	}
	return pending;
}

int CsdStartScan(const char *lpFileName, void *lpReserved1, void *lpReserved2)
{
	if (!session)
		return NODEVICE;
	if (feeder == 0)
		return NOPAPER;
	scanning = 1;
	stopped = fed = pending = pageno = 0;
	feed();
	return OK;
}

/* Binary modes give 1 bit and 1 sample, gray 8 and 1, colour 8 and 3. */
static int read_page(CEIIMAGEINFO *img)
{
	if (!session)
		return NODEVICE;
	if (!img || img->cbSize < sizeof *img)
		return BADPARM;
	if (!scanning || !feed()) {
		scanning = 0;
		return NOPAGE;
	}
	int mode = (int)par[PAR_MODE];
	int gray = mode == 4 || mode == 12, colour = mode == 8 || mode == 13;
	int xres = (int)par[PAR_XRESOLUTION], yres = (int)par[PAR_YRESOLUTION];
	int code = make_image(img, DOC_WIDTH_IN * xres, DOC_HEIGHT_IN * yres, gray || colour ? 8 : 1, colour ? 3 : 1);
	if (code != OK)
		return code;
	img->lXResolution = xres;
	img->lYResolution = yres;
	draw_page(img, pageno++);
	pending--;
	notify(DOC_READ, pageno, OK);
	if (!feed()) {
		scanning = 0;
		notify(SCAN_COMPLETE, pageno, OK);
	}
	return OK;
}

int CsdReadPage(CEIIMAGEINFO *img)
{
	return read_page(img);
}

/* CEIIMAGEINFO2 has the layout of CEIIMAGEINFO. */
int CsdReadPage2(CEIIMAGEINFO *img)
{
	return read_page(img);
}

struct page_done { SCANCALLBACK cb; int page, code; };

static void *call_back_later(void *arg)
{
	struct page_done *d = arg;
	usleep(50000); /* lets ReadPageStart return first */
	d->cb(DOC_READ, d->page, d->code);
	free(d);
	return NULL;
}

int CsdReadPageStart(CEIIMAGEINFO *lpImage, SCANCALLBACK lpCallBack)
{
	pthread_t thread;
	if (!lpCallBack)
		return BADPARM;
	int code = read_page(lpImage);
	if (code != OK && code != NOPAGE)
		return code;
	struct page_done *d = malloc(sizeof *d);
	if (!d)
		return NOMEM;
	*d = (struct page_done){ lpCallBack, pageno, code };
	if (pthread_create(&thread, NULL, call_back_later, d) != 0) {
		free(d);
		return NOMEM;
	}
	pthread_detach(thread);
	return OK;
}

int CsdStopScan(void)
{
	if (!session)
		return NODEVICE;
	stopped = 1;
	if (!pending)
		scanning = 0;
	return OK;
}

int CsdAbortScan(void)
{
	if (!session)
		return NODEVICE;
	scanning = pending = 0;
	return OK;
}

/* The low word: OK while documents are in the feeder, NOPAPER when it is empty. */
int CsdGetStatus(void)
{
	if (!session)
		return NODEVICE;
	return feeder > 0 ? OK : NOPAPER;
}

int CsdReleaseImage(CEIIMAGEINFO *lpInfo)
{
	if (!lpInfo || !stub_free(lpInfo->lpImage))
		return BADPARM;
	lpInfo->lpImage = NULL;
	lpInfo->tImageSize = 0;
	return OK;
}

int CsdCreateImage(CEIIMAGEINFO *lpInfo)
{
	if (!lpInfo || lpInfo->cbSize < sizeof *lpInfo)
		return BADPARM;
	return make_image(lpInfo, lpInfo->lWidth, lpInfo->lHeight, lpInfo->lBps, lpInfo->lSpp);
}

void *CsdCreateImageEx(int lWidth, int lHeight, int lBps, int lSpp)
{
	CEIIMAGEINFO img = { sizeof img };
	return make_image(&img, lWidth, lHeight, lBps, lSpp) == OK ? img.lpImage : NULL;
}

int CsdSaveImage(CEIIMAGEINFO *lpImage, const char *szFileName, int nPage, int lFileType)
{
	int comp = -1;
	return lpImage ? save_file(lpImage, szFileName, nPage, lFileType, &comp, 0) : BADPARM;
}

int CsdSaveImageEx(CEIIMAGEINFO *lpImage, CEIIMAGEFILEINFO *lpiInfo, const char *szFileName)
{
	if (!lpImage || !lpiInfo || lpiInfo->cbSize < sizeof *lpiInfo)
		return BADPARM;
	int comp = -1, type = lpiInfo->nFileType > 0 ? lpiInfo->nFileType : T_TIFF;
	int code = save_file(lpImage, szFileName, lpiInfo->nPage, type, &comp, lpiInfo->nJpegQuality);
	if (code == OK) {
		lpiInfo->nFileType = type;
		lpiInfo->nCompType = comp;
	}
	return code;
}

int CsdLoadImage(CEIIMAGEINFO *lpImage, const char *szFileName, int nPage, int lFileType)
{
	int32_t type, comp;
	if (!lpImage || lpImage->cbSize < sizeof *lpImage)
		return BADPARM;
	return load_file(lpImage, szFileName, nPage, &type, &comp);
}

int CsdLoadImageEx(CEIIMAGEINFO *lpImage, CEIIMAGEFILEINFO *lpInfo, const char *szFileName)
{
	if (!lpImage || !lpInfo || lpImage->cbSize < sizeof *lpImage || lpInfo->cbSize < sizeof *lpInfo)
		return BADPARM;
	return load_file(lpImage, szFileName, lpInfo->nPage, &lpInfo->nFileType, &lpInfo->nCompType);
}

/* Compresses in place: the image's buffer becomes the file's bytes. */
int CsdCompImage(CEIIMAGEINFO *lpImage, CEIIMAGEFILEINFO *lpInfo)
{
	char path[32];
	if (!lpImage || !lpInfo || lpImage->cbSize < sizeof *lpImage || lpInfo->cbSize < sizeof *lpInfo)
		return BADPARM;
	if (!temp_path(path))
		return BADFILE;
	int comp = lpInfo->nCompType;
	int code = save_file(lpImage, path, 0, lpInfo->nFileType, &comp, lpInfo->nJpegQuality);
	FILE *f = code == OK ? fopen(path, "rb") : NULL;
	if (f) {
		fseek(f, 0, SEEK_END);
		size_t size = ftell(f);
		unsigned char *p = stub_alloc(size);
		rewind(f);
		if (!p || fread(p, 1, size, f) != size) {
			stub_free(p);
			code = p ? BADFILE : NOMEM;
		} else {
			replace_buffer(lpImage, p, size);
		}
		fclose(f);
	}
	unlink(path);
	return code;
}

/* Expands in place: the image's buffer of file bytes becomes raw pixels. */
int CsdDecompImage(CEIIMAGEINFO *lpImage)
{
	char path[32];
	int32_t type, comp;
	if (!lpImage || !lpImage->lpImage || lpImage->cbSize < sizeof *lpImage)
		return BADPARM;
	if (!temp_path(path))
		return BADFILE;
	FILE *f = fopen(path, "wb");
	int code = f && fwrite(lpImage->lpImage, 1, lpImage->tImageSize, f) == lpImage->tImageSize ? OK : BADFILE;
	if (f && fclose(f))
		code = BADFILE;
	CEIIMAGEINFO raw = *lpImage;
	if (code == OK)
		code = load_file(&raw, path, 0, &type, &comp);
	unlink(path);
	if (code == OK) {
		replace_buffer(lpImage, raw.lpImage, raw.tImageSize);
		*lpImage = raw;
	}
	return code;
}

/* No window opens here: the dialog ids the stand-in knows (0) answer OK. */
int CsdDrvDialog(void *hInstance, void *hWnd, int nDlgID)
{
	if (!session)
		return NODEVICE;
	return nDlgID == 0 ? OK : BADPARM;
}

int CsdUploadFirmware(UPLOADFIRMWAREINFO *pInfo)
{
	unsigned char block[4096];
	if (!session)
		return NODEVICE;
	if (!pInfo || pInfo->cbSize < sizeof *pInfo)
		return BADPARM;
	FILE *f = pInfo->lpszFileName ? fopen(pInfo->lpszFileName, "rb") : NULL;
	if (!f)
		return BADFILE;
	fseek(f, 0, SEEK_END);
	long size = ftell(f), sent = 0;
	rewind(f);
	size_t n;
	while (size > 0 && (n = fread(block, 1, sizeof block, f)) > 0) {
		sent += (long)n;
		if (pInfo->dwFlags & USE_CALLBACK)
			notify(UPLOADPROGRESS, (int)(sent * 100 / size), OK);
	}
	fclose(f);
	return size > 0 && sent == size ? OK : BADFILE;
}
