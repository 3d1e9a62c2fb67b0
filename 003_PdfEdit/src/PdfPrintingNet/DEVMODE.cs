using System.Runtime.InteropServices;

namespace PdfPrintingNet
{
	/// <summary>
	/// The Win32 printer DEVMODE, marshalled to and from the driver's buffer (PrinterData). A class,
	/// so that PrinterData.CurrentDevMode.dmCopies = 1 changes the held object. Field order and types
	/// follow the native layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal class DEVMODE
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x20)]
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
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x20)]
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
		public int dmReserved1;
		public int dmReserved2;
		public int dmPanningWidth;
		public int dmPanningHeight;
	}

	/// <summary>
	/// GetDeviceCaps indexes PrinterData reads.
	/// </summary>
	internal enum GetCapsValues
	{
		HORZRES = 8,
		VERTRES = 10,
		fLOGPIXELSX = 88,
		fLOGPIXELSY = 90,
		PHYSICALOFFSETX = 112,
		PHYSICALOFFSETY = 113
	}
}
