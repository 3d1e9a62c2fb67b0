using System;
using System.Runtime.InteropServices;

namespace PdfPrintingNet
{
	/// <summary>
	/// kernel32 global-memory calls for DEVMODE handles (printer properties dialog).
	/// </summary>
	internal static class PrintUtil
	{
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GlobalLock(IntPtr handle);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GlobalUnlock(IntPtr handle);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GlobalFree(IntPtr handle);
	}
}
