/*
 * Mirrors the Win32 DEVMODE printer and display settings record as a managed class, so the interop
 * marshaler can copy it to and from native memory field by field. Each field maps one-to-one onto
 * the native member of the same name.
 */
using System.Runtime.InteropServices;
using System.Drawing.Printing;
namespace PdfPrintingNet
{
    /// <summary>
    /// Sequential layout makes declared order the native order, so reordering, adding or removing a
    /// field shifts every later offset. CharSet.Auto picks the string width the platform uses.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal class PRINTERSETTING_DEVMODE
    {
        /// <summary>
        /// ByValTStr with SizeConst 0x20 embeds a fixed 32-character buffer inline rather than a
        /// pointer, and a longer name is cut to fit.
        /// </summary>
        [ MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x20)]
        public string dmDeviceName;
        public short dmSpecVersion;
        public short dmDriverVersion;
        public ushort dmSize;
        public ushort dmDriverExtra;
        public int dmFields;
        public short dmOrientation;
        public short dmPaperSize;
        public short dmPaperLength;
        public short dmPaperWidth;
        public short dmScale;
        public short dmCopies;
        public short dmDefaultSource;
        public short dmPrintQuality;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        /// <summary>
        /// Same fixed 32-character inline buffer as dmDeviceName; it must keep this size for the
        /// fields after it to line up.
        /// </summary>
        [ MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x20)]
        public string dmFormName;
        public short dmLogPixels;
        public int dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;
        public int dmDisplayFlags;
        public int dmDisplayFrequency;
        public int dmICMMethod;
        public int dmICMIntent;
        public int dmMediaType;
        public int dmDitherType;
        public int dmICCManufacturer;
        public int dmICCModel;
        public int dmPanningWidth;
        public int dmPanningHeight;
    }
}
