using System;

namespace PdfPrintingNet
{
	/// <summary>
	/// Loader of a Windows PE engine image (64-bit) mapped from memory. Not available here: on Linux
	/// Imports uses DynamicNativeLibrary (Helper.UseMemoryLoader2), so these calls fail plainly.
	/// </summary>
	internal static unsafe class NativeDll64Loader
	{
		internal struct MEMORYMODULE
		{
		}

		internal static MEMORYMODULE* MemoryLoadLibrary(byte[] image)
		{
			throw new PlatformNotSupportedException("The PE memory loader is not available; use DynamicNativeLibrary.");
		}

		internal static void* MemoryGetProcAddress(MEMORYMODULE* module, byte* name)
		{
			throw new PlatformNotSupportedException("The PE memory loader is not available; use DynamicNativeLibrary.");
		}

		internal static void MemoryFreeLibrary(MEMORYMODULE* module)
		{
		}
	}
}
