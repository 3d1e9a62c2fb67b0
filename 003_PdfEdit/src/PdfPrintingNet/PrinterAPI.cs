/*
 * Wraps Windows printing calls from gdi32, kernel32 and winspool so the library can open printers,
 * get and read DEVMODE buffers, create device contexts, list paper sizes, paper sources and
 * resolutions, and measure the printable page. The handle from OpenPrinter can be passed to
 * GetDevMode(string, IntPtr), which returns an unmanaged DEVMODE buffer; that buffer can then go
 * to CreateDC and to the capability readers. Each capability reader calls DeviceCapabilities
 * twice: once to get the item count, then again to fill buffers it allocates and frees itself. The
 * wrappers for CreateDC, ResetDC, DocumentProperties and OpenPrinter turn failures into exceptions
 * that carry the Win32 error code and its system message. Handles, buffers and device contexts
 * returned to callers remain the callers' to release.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;

namespace PdfPrintingNet
{
    /// <summary>
    /// Holds P/Invoke declarations, constant tables and helper wrappers. Every helper except
    /// ResetDC(IntPtr, IntPtr, DEVMODE) is static, so callers normally use the class without
    /// creating an instance.
    /// </summary>
    internal class PrinterAPI
    {
        /// <summary>
        /// Returns one device metric, chosen by nIndex, for the device context hdc.
        /// ReadPrinterSettingsValue passes DeviceCap values cast to int.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Locks a global memory handle and returns a pointer to its contents. Each lock must be
        /// matched by a GlobalUnlock on the same handle, as GetDevMode(IntPtr) and
        /// GetPrinterSettingsDevMode do.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr handle);

        /// <summary>
        /// HandleRef overload: the managed wrapper object stays alive until the native call
        /// returns.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GlobalLock(HandleRef handle);

        /// <summary>
        /// IntPtr overload of GlobalUnlock; the helpers in this class call this one and ignore its
        /// return value.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GlobalUnlock(IntPtr handle);

        /// <summary>
        /// HandleRef counterpart of the unlock call, returning the result as a bool.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool GlobalUnlock(HandleRef handle);

        /// <summary>
        /// pszBuffer may be null with size 0 to ask only for the needed length. size is in
        /// characters, both going in and coming back, which is how GetDefaultPrinter() sizes its
        /// StringBuilder.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool GetDefaultPrinter(StringBuilder pszBuffer, ref int size);

        /// <summary>
        /// When pOutput is IntPtr.Zero, the call returns how many items it would write, or -1 on
        /// failure. The capability readers depend on this to size their buffers before a second
        /// call.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int DeviceCapabilities(string pDevice, string pPort, short fwCapability, IntPtr pOutput,
                                                     IntPtr pDevMode);

        /// <summary>
        /// Win32 numeric values used with DocumentProperties, DeviceCapabilities, GetDeviceCaps and
        /// the DEVMODE fields. They are copied here so the code can refer to them by name.
        /// </summary>
        public class Constants
        {
            /// <summary>
            /// DocumentProperties mode flags. DM_IN_BUFFER, DM_IN_PROMPT, DM_OUT_BUFFER and
            /// DM_OUT_DEFAULT share their values with DM_MODIFY, DM_PROMPT, DM_COPY and DM_UPDATE,
            /// so each pair names the same bit.
            /// </summary>
            internal const int DM_UPDATE = 1;

            internal const int DM_COPY = 2;

            internal const int DM_PROMPT = 4;

            internal const int DM_MODIFY = 8;

            internal const int DM_IN_BUFFER = 8;

            internal const int DM_IN_PROMPT = 4;

            internal const int DM_OUT_BUFFER = 2;

            internal const int DM_OUT_DEFAULT = 1;

            /// <summary>
            /// DC_ values select what DeviceCapabilities reports.
            /// </summary>
            internal const int DC_FIELDS = 1;

            /// <summary>
            /// With DC_PAPERS, GetPaperSizes receives one 16-bit paper kind per entry, in the same
            /// order as the names from DC_PAPERNAMES.
            /// </summary>
            internal const int DC_PAPERS = 2;

            /// <summary>
            /// With DC_PAPERSIZE, each entry is a pair of 32-bit values, width then height, in
            /// tenths of a millimetre. That is why GetPaperSizes reserves 8 bytes per paper.
            /// </summary>
            internal const int DC_PAPERSIZE = 3;

            internal const int DC_MINEXTENT = 4;

            internal const int DC_MAXEXTENT = 5;

            /// <summary>
            /// DC_BINS returns one 16-bit bin number per entry, in the same order as the
            /// 24-character names from DC_BINNAMES.
            /// </summary>
            internal const int DC_BINS = 6;

            internal const int DC_DUPLEX = 7;

            internal const int DC_SIZE = 8;

            internal const int DC_EXTRA = 9;

            internal const int DC_VERSION = 10;

            internal const int DC_DRIVER = 11;

            /// <summary>
            /// GetPaperSources reads each bin name from a fixed slot of 24 characters.
            /// </summary>
            internal const int DC_BINNAMES = 12;

            /// <summary>
            /// Each resolution entry is two 32-bit integers, x then y, so GetPrinterResolutions
            /// steps through them 8 bytes at a time.
            /// </summary>
            internal const int DC_ENUMRESOLUTIONS = 13;

            internal const int DC_FILEDEPENDENCIES = 14;

            internal const int DC_TRUETYPE = 15;

            /// <summary>
            /// Each paper name fills a fixed slot of 64 characters, and unused characters are nulls
            /// that GetPaperSizes trims off.
            /// </summary>
            internal const int DC_PAPERNAMES = 16;

            internal const int DC_ORIENTATION = 17;

            internal const int DC_COPIES = 18;

            /// <summary>
            /// This and the following pixel, offset and resolution constants repeat the matching
            /// DeviceCap members. ReadPrinterSettingsValue uses the enum, so a change to a value
            /// must be made in both places.
            /// </summary>
            internal const int BITSPIXEL = 12;

            /// <summary>
            /// ALTERNATE and WINDING are GDI polygon fill modes, not GetDeviceCaps indexes, even
            /// though they sit among them.
            /// </summary>
            internal const int ALTERNATE = 1;

            internal const int LOGPIXELSX = 88;

            internal const int LOGPIXELSY = 90;

            internal const int PHYSICALWIDTH = 110;

            internal const int PHYSICALHEIGHT = 111;

            internal const int PHYSICALOFFSETX = 112;

            internal const int PHYSICALOFFSETY = 113;

            internal const int WINDING = 2;

            internal const int VERTRES = 10;

            internal const int HORZRES = 8;

            //DEVMODE flags
            internal const int DM_SPECVERSION = 0x0401;
            /// <summary>
            /// Bits for the DEVMODE dmFields mask, each a separate power of two so they can be
            /// combined with OR. DM_ORIENTATION has the same value as DM_UPDATE, but the two belong
            /// to different parameters and must not be mixed.
            /// </summary>
            internal const int DM_ORIENTATION = 0x00000001;
            internal const int DM_PAPERSIZE = 0x00000002;
            internal const int DM_PAPERLENGTH = 0x00000004;
            internal const int DM_PAPERWIDTH = 0x00000008;
            internal const int DM_SCALE = 0x00000010;
            internal const int DM_COPIES = 0x00000100;
            internal const int DM_DEFAULTSOURCE = 0x00000200;
            internal const int DM_PRINTQUALITY = 0x00000400;
            internal const int DM_COLOR = 0x00000800;
            internal const int DM_DUPLEX = 0x00001000;
            internal const int DM_YRESOLUTION = 0x00002000;
            internal const int DM_TTOPTION = 0x00004000;
            internal const int DM_COLLATE = 0x00008000;
            internal const int DM_FORMNAME = 0x00010000;
            internal const int DM_LOGPIXELS = 0x00020000;
            internal const int DM_BITSPERPEL = 0x00040000;
            internal const int DM_PELSWIDTH = 0x00080000;
            internal const int DM_PELSHEIGHT = 0x00100000;
            internal const int DM_DISPLAYFLAGS = 0x00200000;
            internal const int DM_DISPLAYFREQUENCY = 0x00400000;
            internal const int DM_PANNINGWIDTH = 0x00800000;
            internal const int DM_PANNINGHEIGHT = 0x01000000;
            internal const int DM_ICMMETHOD = 0x02000000;
            internal const int DM_ICMINTENT = 0x04000000;
            internal const int DM_MEDIATYPE = 0x08000000;
            internal const int DM_DITHERTYPE = 0x10000000;
            internal const int DM_ICCMANUFACTURER = 0x20000000;
            internal const int DM_ICCMODEL = 0x40000000;

            //DMORIENT_ for DEVMODE.dmOrientation
            internal const int DMORIENT_PORTRAIT = 0x0001;
            /// <summary>
            /// Values for dmOrientation. ReadPrinterSettingsValue does not read them; it takes
            /// landscape as a bool from its caller.
            /// </summary>
            internal const int DMORIENT_LANDSCAPE = 0x0002;

            //DMPAPER_ for DEVMODE.dmPaperSize
            internal const int DMPAPER_LETTER = 1;  /* Letter 8 12 x 11 in               */
            internal const int DMPAPER_LETTERSMALL = 2;  /* Letter Small 8 12 x 11 in         */
            internal const int DMPAPER_TABLOID = 3;  /* Tabloid 11 x 17 in                */
            internal const int DMPAPER_LEDGER = 4;  /* Ledger 17 x 11 in                 */
            internal const int DMPAPER_LEGAL = 5;  /* Legal 8 12 x 14 in                */
            internal const int DMPAPER_STATEMENT = 6;  /* Statement 5 12 x 8 12 in          */
            internal const int DMPAPER_EXECUTIVE = 7;  /* Executive 7 14 x 10 12 in         */
            internal const int DMPAPER_A3 = 8;  /* A3 297 x 420 mm                   */
            internal const int DMPAPER_A4 = 9;  /* A4 210 x 297 mm                   */
            internal const int DMPAPER_A4SMALL = 10; /* A4 Small 210 x 297 mm             */
            internal const int DMPAPER_A5 = 11; /* A5 148 x 210 mm                   */
            internal const int DMPAPER_B4 = 12; /* B4 (JIS) 250 x 354                */
            internal const int DMPAPER_B5 = 13; /* B5 (JIS) 182 x 257 mm             */
            internal const int DMPAPER_FOLIO = 14; /* Folio 8 12 x 13 in                */
            internal const int DMPAPER_QUARTO = 15; /* Quarto 215 x 275 mm               */
            internal const int DMPAPER_10X14 = 16; /* 10x14 in                          */
            internal const int DMPAPER_11X17 = 17; /* 11x17 in                          */
            internal const int DMPAPER_NOTE = 18; /* Note 8 12 x 11 in                 */
            internal const int DMPAPER_ENV_9 = 19; /* Envelope #9 3 78 x 8 78           */
            internal const int DMPAPER_ENV_10 = 20; /* Envelope #10 4 18 x 9 12          */
            internal const int DMPAPER_ENV_11 = 21; /* Envelope #11 4 12 x 10 38         */
            internal const int DMPAPER_ENV_12 = 22; /* Envelope #12 4 \276 x 11          */
            internal const int DMPAPER_ENV_14 = 23; /* Envelope #14 5 x 11 12            */
            internal const int DMPAPER_CSHEET = 24; /* C size sheet                      */
            internal const int DMPAPER_DSHEET = 25; /* D size sheet                      */
            internal const int DMPAPER_ESHEET = 26; /* E size sheet                      */
            internal const int DMPAPER_ENV_DL = 27; /* Envelope DL 110 x 220mm           */
            internal const int DMPAPER_ENV_C5 = 28; /* Envelope C5 162 x 229 mm          */
            internal const int DMPAPER_ENV_C3 = 29; /* Envelope C3  324 x 458 mm         */
            internal const int DMPAPER_ENV_C4 = 30; /* Envelope C4  229 x 324 mm         */
            internal const int DMPAPER_ENV_C6 = 31; /* Envelope C6  114 x 162 mm         */
            internal const int DMPAPER_ENV_C65 = 32; /* Envelope C65 114 x 229 mm         */
            internal const int DMPAPER_ENV_B4 = 33; /* Envelope B4  250 x 353 mm         */
            internal const int DMPAPER_ENV_B5 = 34; /* Envelope B5  176 x 250 mm         */
            internal const int DMPAPER_ENV_B6 = 35; /* Envelope B6  176 x 125 mm         */
            internal const int DMPAPER_ENV_ITALY = 36; /* Envelope 110 x 230 mm             */
            internal const int DMPAPER_ENV_MONARCH = 37; /* Envelope Monarch 3.875 x 7.5 in   */
            internal const int DMPAPER_ENV_PERSONAL = 38; /* 6 34 Envelope 3 58 x 6 12 in      */
            internal const int DMPAPER_FANFOLD_US = 39; /* US Std Fanfold 14 78 x 11 in      */
            internal const int DMPAPER_FANFOLD_STD_GERMAN = 40; /* German Std Fanfold 8 12 x 12 in   */
            internal const int DMPAPER_FANFOLD_LGL_GERMAN = 41; /* German Legal Fanfold 8 12 x 13 in */
            internal const int DMPAPER_ISO_B4 = 42; /* B4 (ISO) 250 x 353 mm             */
            internal const int DMPAPER_JAPANESE_POSTCARD = 43; /* Japanese Postcard 100 x 148 mm    */
            internal const int DMPAPER_9X11 = 44; /* 9 x 11 in                         */
            internal const int DMPAPER_10X11 = 45; /* 10 x 11 in                        */
            internal const int DMPAPER_15X11 = 46; /* 15 x 11 in                        */
            internal const int DMPAPER_ENV_INVITE = 47; /* Envelope Invite 220 x 220 mm      */
            internal const int DMPAPER_RESERVED_48 = 48; /* RESERVED--DO NOT USE              */
            internal const int DMPAPER_RESERVED_49 = 49; /* RESERVED--DO NOT USE              */
            internal const int DMPAPER_LETTER_EXTRA = 50; /* Letter Extra 9 \275 x 12 in       */
            internal const int DMPAPER_LEGAL_EXTRA = 51; /* Legal Extra 9 \275 x 15 in        */
            internal const int DMPAPER_TABLOID_EXTRA = 52; /* Tabloid Extra 11.69 x 18 in       */
            internal const int DMPAPER_A4_EXTRA = 53; /* A4 Extra 9.27 x 12.69 in          */
            internal const int DMPAPER_LETTER_TRANSVERSE = 54; /* Letter Transverse 8 \275 x 11 in  */
            internal const int DMPAPER_A4_TRANSVERSE = 55; /* A4 Transverse 210 x 297 mm        */
            internal const int DMPAPER_LETTER_EXTRA_TRANSVERSE = 56; /* Letter Extra Transverse 9\275 x 12 in */
            internal const int DMPAPER_A_PLUS = 57; /* SuperA/SuperA/A4 227 x 356 mm     */
            internal const int DMPAPER_B_PLUS = 58; /* SuperB/SuperB/A3 305 x 487 mm     */
            internal const int DMPAPER_LETTER_PLUS = 59; /* Letter Plus 8.5 x 12.69 in        */
            internal const int DMPAPER_A4_PLUS = 60; /* A4 Plus 210 x 330 mm              */
            internal const int DMPAPER_A5_TRANSVERSE = 61; /* A5 Transverse 148 x 210 mm        */
            internal const int DMPAPER_B5_TRANSVERSE = 62; /* B5 (JIS) Transverse 182 x 257 mm  */
            internal const int DMPAPER_A3_EXTRA = 63; /* A3 Extra 322 x 445 mm             */
            internal const int DMPAPER_A5_EXTRA = 64; /* A5 Extra 174 x 235 mm             */
            internal const int DMPAPER_B5_EXTRA = 65; /* B5 (ISO) Extra 201 x 276 mm       */
            internal const int DMPAPER_A2 = 66; /* A2 420 x 594 mm                   */
            internal const int DMPAPER_A3_TRANSVERSE = 67; /* A3 Transverse 297 x 420 mm        */
            internal const int DMPAPER_A3_EXTRA_TRANSVERSE = 68; /* A3 Extra Transverse 322 x 445 mm  */
            internal const int DMPAPER_DBL_JAPANESE_POSTCARD = 69; /* Japanese Double Postcard 200 x 148 mm */
            internal const int DMPAPER_A6 = 70; /* A6 105 x 148 mm                 */
            internal const int DMPAPER_JENV_KAKU2 = 71; /* Japanese Envelope Kaku #2       */
            internal const int DMPAPER_JENV_KAKU3 = 72; /* Japanese Envelope Kaku #3       */
            internal const int DMPAPER_JENV_CHOU3 = 73; /* Japanese Envelope Chou #3       */
            internal const int DMPAPER_JENV_CHOU4 = 74; /* Japanese Envelope Chou #4       */
            internal const int DMPAPER_LETTER_ROTATED = 75; /* Letter Rotated 11 x 8 12 in       */
            internal const int DMPAPER_A3_ROTATED = 76; /* A3 Rotated 420 x 297 mm         */
            internal const int DMPAPER_A4_ROTATED = 77; /* A4 Rotated 297 x 210 mm         */
            internal const int DMPAPER_A5_ROTATED = 78; /* A5 Rotated 210 x 148 mm         */
            internal const int DMPAPER_B4_JIS_ROTATED = 79; /* B4 (JIS) Rotated 364 x 257 mm   */
            internal const int DMPAPER_B5_JIS_ROTATED = 80; /* B5 (JIS) Rotated 257 x 182 mm   */
            internal const int DMPAPER_JAPANESE_POSTCARD_ROTATED = 81; /* Japanese Postcard Rotated 148 x 100 mm */
            internal const int DMPAPER_DBL_JAPANESE_POSTCARD_ROTATED = 82; /* Double Japanese Postcard Rotated 148 x 200 mm */
            internal const int DMPAPER_A6_ROTATED = 83; /* A6 Rotated 148 x 105 mm         */
            internal const int DMPAPER_JENV_KAKU2_ROTATED = 84; /* Japanese Envelope Kaku #2 Rotated */
            internal const int DMPAPER_JENV_KAKU3_ROTATED = 85; /* Japanese Envelope Kaku #3 Rotated */
            internal const int DMPAPER_JENV_CHOU3_ROTATED = 86; /* Japanese Envelope Chou #3 Rotated */
            internal const int DMPAPER_JENV_CHOU4_ROTATED = 87; /* Japanese Envelope Chou #4 Rotated */
            internal const int DMPAPER_B6_JIS = 88; /* B6 (JIS) 128 x 182 mm           */
            internal const int DMPAPER_B6_JIS_ROTATED = 89; /* B6 (JIS) Rotated 182 x 128 mm   */
            internal const int DMPAPER_12X11 = 90; /* 12 x 11 in                      */
            internal const int DMPAPER_JENV_YOU4 = 91; /* Japanese Envelope You #4        */
            internal const int DMPAPER_JENV_YOU4_ROTATED = 92; /* Japanese Envelope You #4 Rotated*/
            internal const int DMPAPER_P16K = 93; /* PRC 16K 146 x 215 mm            */
            internal const int DMPAPER_P32K = 94; /* PRC 32K 97 x 151 mm             */
            internal const int DMPAPER_P32KBIG = 95; /* PRC 32K(Big) 97 x 151 mm        */
            internal const int DMPAPER_PENV_1 = 96; /* PRC Envelope #1 102 x 165 mm    */
            internal const int DMPAPER_PENV_2 = 97; /* PRC Envelope #2 102 x 176 mm    */
            internal const int DMPAPER_PENV_3 = 98; /* PRC Envelope #3 125 x 176 mm    */
            internal const int DMPAPER_PENV_4 = 99; /* PRC Envelope #4 110 x 208 mm    */
            internal const int DMPAPER_PENV_5 = 100; /* PRC Envelope #5 110 x 220 mm    */
            internal const int DMPAPER_PENV_6 = 101; /* PRC Envelope #6 120 x 230 mm    */
            internal const int DMPAPER_PENV_7 = 102; /* PRC Envelope #7 160 x 230 mm    */
            internal const int DMPAPER_PENV_8 = 103; /* PRC Envelope #8 120 x 309 mm    */
            internal const int DMPAPER_PENV_9 = 104; /* PRC Envelope #9 229 x 324 mm    */
            internal const int DMPAPER_PENV_10 = 105; /* PRC Envelope #10 324 x 458 mm   */
            internal const int DMPAPER_P16K_ROTATED = 106; /* PRC 16K Rotated                */
            internal const int DMPAPER_P32K_ROTATED = 107; /* PRC 32K Rotated                */
            internal const int DMPAPER_P32KBIG_ROTATED = 108; /* PRC 32K(Big) Rotated           */
            internal const int DMPAPER_PENV_1_ROTATED = 109; /* PRC Envelope #1 Rotated 165 x 102 mm */
            internal const int DMPAPER_PENV_2_ROTATED = 110; /* PRC Envelope #2 Rotated 176 x 102 mm */
            internal const int DMPAPER_PENV_3_ROTATED = 111; /* PRC Envelope #3 Rotated 176 x 125 mm */
            internal const int DMPAPER_PENV_4_ROTATED = 112; /* PRC Envelope #4 Rotated 208 x 110 mm */
            internal const int DMPAPER_PENV_5_ROTATED = 113; /* PRC Envelope #5 Rotated 220 x 110 mm */
            internal const int DMPAPER_PENV_6_ROTATED = 114; /* PRC Envelope #6 Rotated 230 x 120 mm */
            internal const int DMPAPER_PENV_7_ROTATED = 115; /* PRC Envelope #7 Rotated 230 x 160 mm */
            internal const int DMPAPER_PENV_8_ROTATED = 116; /* PRC Envelope #8 Rotated 309 x 120 mm */
            internal const int DMPAPER_PENV_9_ROTATED = 117; /* PRC Envelope #9 Rotated 324 x 229 mm */
            internal const int DMPAPER_PENV_10_ROTATED = 118; /* PRC Envelope #10 Rotated 458 x 324 mm */

            /// <summary>
            /// Highest predefined paper constant in this table; RawKind values above it come from
            /// the driver.
            /// </summary>
            internal const int DMPAPER_LAST = DMPAPER_PENV_10_ROTATED;

            /// <summary>
            /// Paper kinds from this value upward are user-defined or driver-specific forms. They
            /// can appear as RawKind in the list returned by GetPaperSizes.
            /// </summary>
            internal const int DMPAPER_USER = 256;

            //DMBIN_ for DEVMODE.dmDefaultSource
            internal const int DMBIN_UPPER = 1; /* Upper Bin */
            /// <summary>
            /// DMBIN_ONLYONE and DMBIN_UPPER share the value 1, so a single-tray printer reports
            /// the same number as an upper bin.
            /// </summary>
            internal const int DMBIN_ONLYONE = 1;
            internal const int DMBIN_LOWER = 2;
            internal const int DMBIN_MIDDLE = 3;
            internal const int DMBIN_MANUAL = 4; /* Manual Feed */
            internal const int DMBIN_ENVELOPE = 5;
            internal const int DMBIN_ENVMANUAL = 6;
            internal const int DMBIN_AUTO = 7;  /* Auto Select */
            internal const int DMBIN_TRACTOR = 8;  /* Tractor Feed */
            internal const int DMBIN_SMALLFMT = 9;  /* Small Format Bin */
            internal const int DMBIN_LARGEFMT = 10; /* Large Format Bin */
            internal const int DMBIN_LARGECAPACITY = 11; /* Large Capacity Bin */
            internal const int DMBIN_CASSETTE = 14;
            internal const int DMBIN_FORMSOURCE = 15;
            internal const int DMBIN_LAST = DMBIN_FORMSOURCE;
            internal const int DMBIN_USER = 256;  /* Device specific bins start here */

            //DMRES_ for DEVMODE.dmPrintQuality
            internal const int DMRES_DRAFT = (-1);
            /// <summary>
            /// dmPrintQuality values are negative for these named quality levels and positive for a
            /// real dots-per-inch value. The same -1 to -4 values appear as X in the first four
            /// entries from GetPrinterResolutions.
            /// </summary>
            internal const int DMRES_LOW = (-2);
            internal const int DMRES_MEDIUM = (-3);
            internal const int DMRES_HIGH = (-4);

            //DMCOLOR_ for DEVMODE.dmColor
            internal const int DMCOLOR_MONOCHROME = 1;
            internal const int DMCOLOR_COLOR = 2;

            //DMDUP_ for DEVMODE.dmDuplex
            internal const int DMDUP_SIMPLEX = 1;
            /// <summary>
            /// Values for dmDuplex: 1 prints one side, while 2 and 3 print both sides flipped along
            /// different edges.
            /// </summary>
            internal const int DMDUP_VERTICAL = 2;
            internal const int DMDUP_HORIZONTAL = 3;

            //PRINTDLG.Flags constants
            internal const int PD_RETURNDEFAULT = 0x00000400;

            /// <summary>
            /// When GetDefaultPrinter() sees this code, it means there is no default printer, and
            /// it returns null instead of throwing.
            /// </summary>
            internal const int ERROR_FILE_NOT_FOUND = 2;

            /// <summary>
            /// GetDefaultPrinter() expects this code from its first, zero-length call before it
            /// allocates a buffer and calls again.
            /// </summary>
            internal const int ERROR_INSUFFICIENT_BUFFER = 122;
        }

        /// <summary>
        /// Orders PaperSize objects by ascending RawKind, so the list from GetPaperSizes follows
        /// the driver's numeric paper codes rather than the driver's own order.
        /// </summary>
        internal class PaperSizeComparer : IComparer<PaperSize>
        {
            /// <summary>
            /// Compares only RawKind; names and dimensions play no part. Two papers with the same
            /// RawKind compare as equal, and List.Sort does not keep their original order. A null
            /// argument throws NullReferenceException.
            /// </summary>
            public int Compare(PaperSize x, PaperSize y)
            {
                return x.RawKind.CompareTo(y.RawKind);
            }
        }

        /// <summary>
        /// Names twelve DEVMODE settings with indexes 0 to 11. These are sequence numbers, not the
        /// dmFields bits above: Copies is 4 here, while DM_COPIES is 0x100.
        /// </summary>
        internal enum ModeField
        {
            Orientation = 0,
            PaperSize = 1,
            PaperLength = 2,
            PaperWidth = 3,
            Copies = 4,
            DefaultSource = 5,
            PrintQuality = 6,
            Color = 7,
            Duplex = 8,
            YResolution = 9,
            TTOption = 10,
            Collate = 11
        }

        /// <summary>
        /// Creates a device context for a printer. devMode may point to a DEVMODE buffer to apply,
        /// and a zero return means failure, with the error available through GetLastWin32Error.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr CreateDC(
                string driverName,
                string deviceName,
                string output, //lpszOutput, should use null
                IntPtr devMode
        );

        /// <summary>
        /// Applies the DEVMODE at devMode to an existing device context, for example to change
        /// orientation between pages. It returns hdc on success and IntPtr.Zero on failure.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr ResetDC(IntPtr hdc, IntPtr devMode);

        /// <summary>
        /// Returns true only if the device context accepts both the PostScript passthrough escape
        /// and the generic passthrough escape. If either query returns zero or less, the printer is
        /// not treated as PostScript.
        /// </summary>
        public static bool IsPostScriptPrinter(IntPtr dc)
        {
            return IsValidEscape(dc, 4115 /* POSTSCRIPT_PASSTHROUGH */) && IsValidEscape(dc, 19 /* PASSTHROUGH */);
        }

        /// <summary>
        /// Sends a QUERYESCSUPPORT escape whose 4-byte input is the escape number to test. A
        /// positive result means the driver supports it, and zero or a negative value is reported
        /// as false.
        /// </summary>
        private static bool IsValidEscape(IntPtr hdc, int cap)
        {
            return ExtEscape(hdc, 8 /* QUERYESCSUPPORT */, sizeof(int), ref cap, 0, IntPtr.Zero) > 0;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DOCINFO
        {
            public int cbSize;
            public string docName;
            public string output;
            public string datatype;
            public UInt32 fwType;
        }
        /// <summary>
        /// Index values for the nIndex argument of GetDeviceCaps. Sizes are in millimetres or
        /// device pixels, as each member's comment says, and the PHYSICAL members measure the full
        /// sheet and its unprintable offsets.
        /// </summary>
        public enum DeviceCap
        {
            DRIVERVERSION = 0,     /* Device driver version                    */
            TECHNOLOGY = 2,     /* Device classification                    */
            HORZSIZE = 4,     /* Horizontal size in millimeters           */
            VERTSIZE = 6,     /* Vertical size in millimeters             */
            HORZRES = 8,     /* Horizontal width in pixels               */
            VERTRES = 10,    /* Vertical height in pixels                */
            BITSPIXEL = 12,    /* Number of bits per pixel                 */
            PLANES = 14,    /* Number of planes                         */
            NUMBRUSHES = 16,    /* Number of brushes the device has         */
            NUMPENS = 18,    /* Number of pens the device has            */
            NUMMARKERS = 20,    /* Number of markers the device has         */
            NUMFONTS = 22,    /* Number of fonts the device has           */
            NUMCOLORS = 24,    /* Number of colors the device supports     */
            PDEVICESIZE = 26,    /* Size required for device descriptor      */
            CURVECAPS = 28,    /* Curve capabilities                       */
            LINECAPS = 30,    /* Line capabilities                        */
            POLYGONALCAPS = 32,    /* Polygonal capabilities                   */
            TEXTCAPS = 34,    /* Text capabilities                        */
            CLIPCAPS = 36,    /* Clipping capabilities                    */
            RASTERCAPS = 38,    /* Bitblt capabilities                      */
            ASPECTX = 40,    /* Length of the X leg                      */
            ASPECTY = 42,    /* Length of the Y leg                      */
            ASPECTXY = 44,    /* Length of the hypotenuse                 */
            SHADEBLENDCAPS = 45,    /* Shading and Blending caps                */

            LOGPIXELSX = 88,    /* Logical pixels/inch in X                 */
            LOGPIXELSY = 90,    /* Logical pixels/inch in Y                 */

            SIZEPALETTE = 104,   /* Number of entries in physical palette    */
            NUMRESERVED = 106,   /* Number of reserved entries in palette    */
            COLORRES = 108,   /* Actual color resolution                  */

            // Printing related DeviceCaps. These replace the appropriate Escapes
            PHYSICALWIDTH = 110,   /* Physical Width in device units           */
            PHYSICALHEIGHT = 111,   /* Physical Height in device units          */
            PHYSICALOFFSETX = 112,   /* Physical Printable Area x margin         */
            PHYSICALOFFSETY = 113,   /* Physical Printable Area y margin         */
            SCALINGFACTORX = 114,   /* Scaling factor x                         */
            SCALINGFACTORY = 115,   /* Scaling factor y                         */

            // Display driver specific
            VREFRESH = 116,   /* Current vertical refresh rate of the    */
                              /* display device (for displays only) in Hz*/
            DESKTOPVERTRES = 117,   /* Vertical height of entire desktop in    */
                              /* pixels                                  */
            DESKTOPHORZRES = 118,   /* Horizontal width of entire desktop in   */
                              /* pixels                                  */
            BLTALIGNMENT = 119    /* Preferred blt alignment                 */
        }

        /// <summary>
        /// Binds to the same CreateDC entry point, but takes the DEVMODE as a HandleRef so its
        /// owner stays alive until the call returns.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateDC", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr IntCreateDC(
            [MarshalAs(UnmanagedType.LPTStr)] string driverName, // driver name
            [MarshalAs(UnmanagedType.LPTStr)] string deviceName, // device name
            [MarshalAs(UnmanagedType.LPTStr)] string output, // not used; should be NULL
            HandleRef devMode); // optional printer data

        /// <summary>
        /// Passing IntPtr.Zero for printerDefaults opens the printer with default access. The
        /// handle returned must later be released with ClosePrinter.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPTStr)] string printerName, out IntPtr hPrinter, IntPtr printerDefaults);

        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// mode 0 with a null output returns the DEVMODE size in bytes, and a negative result means
        /// failure. DM_OUT_BUFFER writes the printer's current DEVMODE into devModeOutput, which
        /// must already be at least that large.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPTStr)] string deviceName,
            IntPtr devModeOutput, IntPtr devModeInput, uint mode);

        /// <summary>
        /// Releases a device context from CreateDC or IntCreateDC. Every context handed out by the
        /// CreateDC wrapper needs exactly one call to this.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("kernel32.dll", EntryPoint = "SetLastError", SetLastError = true, CharSet = CharSet.Auto)]
        static extern void SetLastError(uint errorCode);

        /// <summary>
        /// Starts a print job on the device context and returns a job identifier greater than zero
        /// on success. Pages then go through StartPage and EndPage pairs before EndDoc closes the
        /// job.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int StartDoc(IntPtr hdc, ref DOCINFO docInfo);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int StartPage(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int EndPage(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int EndDoc(IntPtr hdc);

        /// <summary>
        /// Declared without SetLastError, so GetLastWin32Error gives no reliable information after
        /// this call. IsValidEscape relies only on the return value.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "ExtEscape")]
        static extern int ExtEscape(IntPtr hdc, int escape, int inputSize, ref int input, int outputSize, IntPtr output);

        /// <summary>
        /// Returns true only for the two cancellation codes listed, so callers can treat a print
        /// dialog or job cancelled by the user differently from a real failure. The list is built
        /// again on each call.
        /// </summary>
        public static bool IsAcceptableError(int errorCode)
        {
            var acceptableErrors = new List<int>
            {
                63, // ERROR_PRINT_CANCELLED
                1223, // ERROR_CANCELLED
            };
            return acceptableErrors.Contains(errorCode);
        }

        /// <summary>
        /// Win32Exception(int) looks up the system text for the code, so for example 5 gives the
        /// operating system's "access denied" message in the current language.
        /// </summary>
        public static string GetWin32Message(int errorCode)
        {
            return new Win32Exception(errorCode).Message;
        }

        /// <summary>
        /// Returns an empty string for any printer name. This is the same value the capability
        /// readers use when no port is passed.
        /// </summary>
        public static string GetPrinterPort(string printerName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Uses "WinSpool" as the driver name and null as the output, so the context targets the
        /// named printer through the spooler. A zero result is turned into an exception with the
        /// error code and message, and a successful caller owns the handle and must pass it to
        /// DeleteDC.
        /// </summary>
        public static IntPtr CreateDC(string printerName, IntPtr hDevMode)
        {
            IntPtr result = CreateDC("WinSpool", printerName, null, hDevMode);
            if (result == IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Exception($"CreateDC failed, error = {errorCode}, message = {GetWin32Message(errorCode)}");
            }
            return result;
        }

        /// <summary>
        /// Copies the DEVMODE out of a global memory handle into a managed value. The memory is
        /// locked only while PtrToStructure reads it, and the handle itself stays owned by the
        /// caller.
        /// </summary>
        public static DEVMODE GetDevMode(IntPtr hDevMode)
        {
            var pDevMode = GlobalLock(hDevMode);
            var devMode = (DEVMODE)Marshal.PtrToStructure(pDevMode, typeof(DEVMODE));
            GlobalUnlock(hDevMode);
            return devMode;
        }

        /// <summary>
        /// Wraps ResetDC so that a zero result throws with the Win32 error code and message; on
        /// success it returns the same context.
        /// </summary>
        internal IntPtr ResetDC(IntPtr hdc, IntPtr hDevMode, DEVMODE devMode)
        {
            // Only hdc and hDevMode reach the native call; devMode is not read here.
            IntPtr result = ResetDC(hdc, hDevMode);
            if (result == IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Exception($"ResetDC failed, error = {errorCode}, message = {GetWin32Message(errorCode)}");
            }
            return result;
        }

        /// <summary>
        /// The IntPtr argument is passed to DocumentProperties as the printer handle, such as the
        /// one from OpenPrinter. The method first asks for the DEVMODE size, then allocates that
        /// many bytes and asks the driver to fill them with the printer's current settings. The
        /// returned buffer belongs to the caller and must be released with Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr GetDevMode(string printerName, IntPtr hDevNames)
        {
            IntPtr hDevMode = IntPtr.Zero;

            // Mode 0 with no buffers only reports the size in bytes. A negative value means the
            // printer handle or name was rejected.
            int sizeNeeded = DocumentProperties(IntPtr.Zero, hDevNames, printerName, IntPtr.Zero, IntPtr.Zero, 0);
            if (sizeNeeded < 0)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Exception("DocumentProperties(MBR) failed, error = " + errorCode + ", message = " + GetWin32Message(errorCode));
            }

            // The size from the first call includes the driver's private data that follows the
            // public DEVMODE fields, so the buffer must not be sized from the managed struct.
            hDevMode = Marshal.AllocHGlobal(sizeNeeded);
            if (DocumentProperties(IntPtr.Zero, hDevNames, printerName, hDevMode, IntPtr.Zero, Constants.DM_OUT_BUFFER) < 0)
            {
                var errorCode = Marshal.GetLastWin32Error();
                // The buffer is freed before throwing, so a failed second call does not leak it.
                Marshal.FreeHGlobal(hDevMode);
                throw new Exception("DocumentProperties(DM_OUT_BUFFER) failed, error = " + errorCode + ", message = " + GetWin32Message(errorCode));
            }

            return hDevMode;
        }

        /// <summary>
        /// Returns the raw printer handle or throws with the Win32 error code and message. A
        /// successful caller must pass the handle to ClosePrinter.
        /// </summary>
        public static IntPtr OpenPrinter(string printerName)
        {
            IntPtr hdevnames;
            bool success = OpenPrinter(printerName, out hdevnames, IntPtr.Zero);
            if (!success)
            {
                var errorCode = Marshal.GetLastWin32Error();
                throw new Exception("OpenPrinter failed, error = " + errorCode + ", message = " + GetWin32Message(errorCode));
            }
            return hdevnames;
        }

        /// <summary>
        /// Builds the printer's paper list from three parallel arrays from DeviceCapabilities:
        /// names, kinds and sizes. Entry i in each array describes the same paper. The result is
        /// sorted by RawKind, and a failed count query returns an empty list.
        /// </summary>
        public static List<PaperSize> GetPaperSizes(string printerName, IntPtr hDevMode, string port = "")
        {
            List<PaperSize> paperSizes = new List<PaperSize>();
            int count;
            // With a null output, DC_PAPERNAMES returns the number of papers. That count then
            // sizes all three buffers.
            count = DeviceCapabilities(printerName, port,
                Constants.DC_PAPERNAMES,
                IntPtr.Zero,
                hDevMode);
            if (count == -1) { return paperSizes; }

            IntPtr pPaperNames, pPaperKinds, pPaperSizes;
            // Each name gets a fixed slot of 64 characters. With 2-byte characters, one slot is
            // 128 bytes, so 10 papers need 1280 bytes.
            int paperNameSize = Marshal.SystemDefaultCharSize * 64;
            // checked turns an overflowing size into an OverflowException instead of a wrapped,
            // too-small allocation.
            pPaperNames = Marshal.AllocCoTaskMem(checked(paperNameSize * count));
            DeviceCapabilities(printerName, port,
                Constants.DC_PAPERNAMES,
                pPaperNames,
                hDevMode);
            // Two bytes per paper for the 16-bit kind codes.
            pPaperKinds = Marshal.AllocCoTaskMem(2 * count);
            DeviceCapabilities(printerName, port,
                       Constants.DC_PAPERS,
                       pPaperKinds,
                       hDevMode);
            // Eight bytes per paper for the width and height pair.
            pPaperSizes = Marshal.AllocCoTaskMem(8 * count);
            DeviceCapabilities(printerName, port,
                       Constants.DC_PAPERSIZE,
                       pPaperSizes,
                       hDevMode);


            for (int i = 0; i < count; i++)
            {
                // Reads the whole 64-character slot, including the nulls after a short name, so
                // the string must be cut at the first null. For example, "A4" followed by 62 nulls
                // becomes "A4".
                string paperName = Marshal.PtrToStringAuto(new IntPtr(pPaperNames.ToInt64() + paperNameSize * i), 64);
                int idx = paperName.IndexOf('\0');
                if (idx > -1) { paperName = paperName.Substring(0, idx); }


                // Kinds are 2 bytes apart, and in each size pair the width comes at offset i*8 and
                // the height at i*8+4.
                short rawKind = Marshal.ReadInt16(new IntPtr(pPaperKinds.ToInt64() + i * 2));
                int width = Marshal.ReadInt32(new IntPtr(pPaperSizes.ToInt64() + i * 8));
                int height = Marshal.ReadInt32(new IntPtr(pPaperSizes.ToInt64() + i * 8 + 4));

                // Sizes come in tenths of a millimetre and are converted to hundredths of an inch.
                // For example, an A4 width of 2100 becomes 827 and its height of 2970 becomes
                // 1169.
                PaperSize paperSize = new PaperSize(paperName, PrinterUnitConvert.Convert(width, PrinterUnit.TenthsOfAMillimeter, PrinterUnit.Display), PrinterUnitConvert.Convert(height, PrinterUnit.TenthsOfAMillimeter, PrinterUnit.Display));
                // Setting RawKind after construction lets PaperSize derive its Kind from the
                // driver's code.
                paperSize.RawKind = rawKind;
                paperSizes.Add(paperSize);
            }

            PaperSizeComparer paperSizeComparer = new PaperSizeComparer();
            // Sorting happens after every entry has been read, so the order of the native arrays
            // is no longer needed.
            paperSizes.Sort(paperSizeComparer);
            Marshal.FreeCoTaskMem(pPaperNames);
            Marshal.FreeCoTaskMem(pPaperKinds);
            Marshal.FreeCoTaskMem(pPaperSizes);
            return paperSizes;
        }

        /// <summary>
        /// Lists the printer's paper trays by pairing each 24-character name from DC_BINNAMES with
        /// the bin number at the same index from DC_BINS. The list keeps the driver's order, and a
        /// failed count query gives an empty list.
        /// </summary>
        internal static List<PaperSource> GetPaperSources(string printerName, IntPtr hDevMode, string port = "")
        {
            List<PaperSource> paperSources = new List<PaperSource>();
            int count;
            count = DeviceCapabilities(printerName, port,
                Constants.DC_BINNAMES,
                IntPtr.Zero,
                hDevMode);
            if (count == -1) { return paperSources; }

            IntPtr pTempArr, pArr;
            // Each bin name gets a fixed slot of 24 characters, so 3 bins with 2-byte characters
            // need 144 bytes.
            int binNameSize = Marshal.SystemDefaultCharSize * 24;
            pTempArr = Marshal.AllocCoTaskMem(checked(binNameSize * count));
            DeviceCapabilities(printerName, port,
                Constants.DC_BINNAMES,
                pTempArr,
                hDevMode);
            pArr = Marshal.AllocCoTaskMem(2 * count);
            DeviceCapabilities(printerName, port,
                       Constants.DC_BINS,
                       pArr,
                       hDevMode);

            for (int i = 0; i < count; i++)
            {
                // Reads the full 24-character slot and then cuts at the first null, the same way
                // as the paper names.
                string paperName = Marshal.PtrToStringAuto(new IntPtr(pTempArr.ToInt64() + binNameSize * i), 24);
                int idx = paperName.IndexOf('\0');
                if (idx > -1) { paperName = paperName.Substring(0, idx); }

                // Sets RawKind from the 16-bit bin number; codes of 256 and above are
                // device-specific trays.
                short rawKind = Marshal.ReadInt16(new IntPtr(pArr.ToInt64() + 2 * i));
                var rst = new PaperSource();
                rst.RawKind = rawKind;
                rst.SourceName = paperName;
                paperSources.Add(rst);

            }

            Marshal.FreeCoTaskMem(pTempArr);
            Marshal.FreeCoTaskMem(pArr);
            return paperSources;
        }

        /// <summary>
        /// Always starts the list with four quality levels whose X holds the enum value and whose Y
        /// is -1, then adds one Custom entry for each dots-per-inch pair the driver reports. For
        /// example, a driver reporting 300x300 and 600x600 gives six entries. If the count query
        /// fails, only the four levels are returned.
        /// </summary>
        internal static List<PrinterResolution> GetPrinterResolutions(string printerName, IntPtr hDevMode, string port = "")
        {
            List<PrinterResolution> printerResolutions = new List<PrinterResolution>();
            int count = DeviceCapabilities(printerName, port,
                Constants.DC_ENUMRESOLUTIONS,
                IntPtr.Zero,
                hDevMode);
            printerResolutions.Add(new PrinterResolution { Kind = PrinterResolutionKind.High, X = (int)PrinterResolutionKind.High, Y = -1 });
            printerResolutions.Add(new PrinterResolution { Kind = PrinterResolutionKind.Medium, X = (int)PrinterResolutionKind.Medium, Y = -1 });
            printerResolutions.Add(new PrinterResolution { Kind = PrinterResolutionKind.Low, X = (int)PrinterResolutionKind.Low, Y = -1 });
            printerResolutions.Add(new PrinterResolution { Kind = PrinterResolutionKind.Draft, X = (int)PrinterResolutionKind.Draft, Y = -1 });
            if (count == -1) { return printerResolutions; }

            IntPtr pTempArr;
            // Eight bytes per resolution for the x and y integers; checked throws if the size
            // overflows.
            pTempArr = Marshal.AllocCoTaskMem(checked(8 * count));
            DeviceCapabilities(printerName, port,
                Constants.DC_ENUMRESOLUTIONS,
                pTempArr,
                hDevMode);
            for (int i = 0; i < count; i++)
            {
                // x and y are dots per inch along each axis, read at offsets i*8 and i*8+4.
                int x = Marshal.ReadInt32(new IntPtr(pTempArr.ToInt64() + i * 8));
                int y = Marshal.ReadInt32(new IntPtr(pTempArr.ToInt64() + i * 8 + 4));

                printerResolutions.Add(new PrinterResolution { Kind = PrinterResolutionKind.Custom, X = x, Y = y });
            }

            Marshal.FreeCoTaskMem(pTempArr);
            return printerResolutions;
        }

        /// <summary>
        /// Returns the default printer's name, or null when there is none. It first calls with no
        /// buffer to learn the length, then calls again with a buffer of that size. Other errors
        /// are thrown as Win32Exception.
        /// </summary>
        public static string GetDefaultPrinter()
        {
            int bufferSize = 0;

            bool result = GetDefaultPrinter(
                    null,
                    ref bufferSize);

            // If the zero-length probe call succeeds, no name is read and null is returned.
            if (result == true)
                return null;

            int errorCode = Marshal.GetLastWin32Error();

            if (errorCode == PrinterAPI.Constants.ERROR_INSUFFICIENT_BUFFER)
            {
                // bufferSize now holds the length reported by the first call, including the
                // terminating null, so the second call has enough room.
                StringBuilder defaultPrinter = new StringBuilder(bufferSize);

                result = GetDefaultPrinter(
                                defaultPrinter,
                                ref bufferSize);

                if (result == true)
                    return defaultPrinter.ToString();
                else
                {
                    // If the second call fails, its error code takes the place of the buffer
                    // error, so the checks below test the latest failure.
                    errorCode = Marshal.GetLastWin32Error();
                }
            }

            if (errorCode == PrinterAPI.Constants.ERROR_FILE_NOT_FOUND)
            {
                return null;
            }

            throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Copies the listed DEVMODE fields one by one from the setting object into dEVMODE.
        /// </summary>
        public static void CopyPrinterSettingsDevMode(PRINTERSETTING_DEVMODE printerSetting, DEVMODE dEVMODE)
        {
            dEVMODE.dmBitsPerPel = printerSetting.dmBitsPerPel;
            dEVMODE.dmCollate = printerSetting.dmCollate;
            dEVMODE.dmColor = printerSetting.dmColor;
            dEVMODE.dmCopies = printerSetting.dmCopies;
            dEVMODE.dmDefaultSource = printerSetting.dmDefaultSource;
            dEVMODE.dmDeviceName = printerSetting.dmDeviceName;
            dEVMODE.dmDisplayFlags = printerSetting.dmDisplayFlags;
            dEVMODE.dmDisplayFrequency = printerSetting.dmDisplayFrequency;
            dEVMODE.dmDitherType = printerSetting.dmDitherType;
            dEVMODE.dmDriverExtra = printerSetting.dmDriverExtra;
            dEVMODE.dmDriverVersion = printerSetting.dmDriverVersion;
            dEVMODE.dmDuplex = printerSetting.dmDuplex;
            dEVMODE.dmFields = printerSetting.dmFields;
            dEVMODE.dmFormName = printerSetting.dmFormName;
            dEVMODE.dmICMIntent = printerSetting.dmICMIntent;
            dEVMODE.dmICMMethod = printerSetting.dmICMMethod;
            dEVMODE.dmLogPixels = printerSetting.dmLogPixels;
            dEVMODE.dmMediaType = printerSetting.dmMediaType;
            dEVMODE.dmOrientation = printerSetting.dmOrientation;
            dEVMODE.dmPanningHeight = printerSetting.dmPanningHeight;
            dEVMODE.dmPanningWidth = printerSetting.dmPanningWidth;
            dEVMODE.dmPaperLength = printerSetting.dmPaperLength;
            dEVMODE.dmPaperSize = printerSetting.dmPaperSize;
            dEVMODE.dmPaperWidth = printerSetting.dmPaperWidth;
            dEVMODE.dmPelsHeight = printerSetting.dmPelsHeight;
            dEVMODE.dmPelsWidth = printerSetting.dmPelsWidth;
            dEVMODE.dmPrintQuality = printerSetting.dmPrintQuality;
            dEVMODE.dmScale = printerSetting.dmScale;
            dEVMODE.dmSpecVersion = printerSetting.dmSpecVersion;
            dEVMODE.dmTTOption = printerSetting.dmTTOption;
            dEVMODE.dmYResolution = printerSetting.dmYResolution;
        }

        /// <summary>
        /// Locks the DEVMODE handle and fills a new PRINTERSETTING_DEVMODE from it. This uses the
        /// PtrToStructure overload that writes into an existing object, which requires that type to
        /// be a class. The handle stays owned by the caller.
        /// </summary>
        internal static PRINTERSETTING_DEVMODE GetPrinterSettingsDevMode(IntPtr hDevMode)
        {
            PRINTERSETTING_DEVMODE printerDevMode = new PRINTERSETTING_DEVMODE();
            Marshal.PtrToStructure(GlobalLock(hDevMode), printerDevMode);
            GlobalUnlock(hDevMode);
            return printerDevMode;
        }

        /// <summary>
        /// Measures the page on a printer device context in hundredths of an inch: it reads dots
        /// per inch, then turns pixel counts into inches times 100. At 600 dpi, a PHYSICALOFFSETX
        /// of 100 pixels gives a HardMarginX of 16, because integer division drops the 0.67. If
        /// either DPI value comes back as 0, the divisions throw DivideByZeroException.
        /// </summary>
        public static PrinterInfo ReadPrinterSettingsValue(IntPtr hdc, bool isLandscapeMode)
        {
            PrinterInfo printerInfo = new PrinterInfo();
            printerInfo.DpiX = GetDeviceCaps(hdc, (int)DeviceCap.LOGPIXELSX);
            printerInfo.DpiY = GetDeviceCaps(hdc, (int)DeviceCap.LOGPIXELSY);
            printerInfo.HardMarginX = GetDeviceCaps(hdc, (int)DeviceCap.PHYSICALOFFSETX) * 100 / printerInfo.DpiX;
            printerInfo.HardMarginY = GetDeviceCaps(hdc, (int)DeviceCap.PHYSICALOFFSETY) * 100 / printerInfo.DpiY;
            // HORZRES and VERTRES give the printable area in device pixels, without the hard
            // margins.
            int horz = GetDeviceCaps(hdc, (int)DeviceCap.HORZRES);
            int vert = GetDeviceCaps(hdc, (int)DeviceCap.VERTRES);//The width and height of a printable area

            // In portrait, width comes from HORZRES; for example, 4800 pixels at 600 dpi gives
            // 800, which is 8 inches.
            if (!isLandscapeMode)
            {
                printerInfo.PrintableAreaWidth = horz * 100 / printerInfo.DpiX;
                printerInfo.PrintableAreaHeight = vert * 100 / printerInfo.DpiY;
            }
            else
            {
                // In landscape, the device axes are swapped so that the width reported to the
                // caller is the long side. Each count is still divided by its own axis DPI.
                printerInfo.PrintableAreaWidth = vert * 100 / printerInfo.DpiY;
                printerInfo.PrintableAreaHeight = horz * 100 / printerInfo.DpiX;
            }
            return printerInfo;
        }

        /// <summary>
        /// Borrows the Graphics object's device context, measures it with ReadPrinterSettingsValue,
        /// and then releases it. The Graphics object must not be drawn on between GetHdc and
        /// ReleaseHdc.
        /// </summary>
        public static PrinterInfo ReadPagePrinterSettingsValue(Graphics graphics, bool isLandscapeMode)
        {
            IntPtr hdc = graphics.GetHdc();
            PrinterInfo printerInfo = ReadPrinterSettingsValue(hdc, isLandscapeMode);
            graphics.ReleaseHdc(hdc);
            return printerInfo;
        }
    }
}
