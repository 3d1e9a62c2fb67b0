using System;
using System.Runtime.InteropServices;

namespace PdfPrintingNet
{
	/// <summary>
	/// The engine's FPDF_FILEWRITE: a version (1) and the callback that receives each written block.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class FPDF_FILEWRITE
	{
		public int version = 1;

		[MarshalAs(UnmanagedType.FunctionPtr)]
		public WriteBlockHandler WriteBlock;

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int WriteBlockHandler(IntPtr pThis, IntPtr pData, uint size);
	}
}
