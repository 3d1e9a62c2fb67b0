using System;

namespace PdfPrintingNet
{
	/// <summary>
	/// Library-wide values: version and release date for logging and the licence check.
	/// </summary>
	internal static partial class Helper
	{
		/// <summary>
		/// The library's release date; upgrade licences that ended before it are refused.
		/// </summary>
		internal static DateTime GetReleaseDate()
		{
			return new DateTime(2022, 1, 1);
		}

		internal static string GetLibraryVersion()
		{
			return global::PdfEdit.VersionInfo.Version;
		}

		/// <summary>
		/// Reads the engine image from embedded_pdfium.dll in the working directory instead of the
		/// resources.
		/// </summary>
		internal static bool LoadFromDiskIntoMemory = false;

		internal static bool Is64BitProcess
		{
			get { return Environment.Is64BitProcess; }
		}

		/// <summary>
		/// Opens the engine with DynamicNativeLibrary (dlopen), the loader that works on Linux,
		/// instead of the PE memory loaders.
		/// </summary>
		internal static bool UseMemoryLoader2 = true;

		/// <summary>
		/// Logs every engine call (entry and exit).
		/// </summary>
		internal static bool LogPdfium = false;

		/// <summary>
		/// When set, the viewer loads documents without automatic flattening.
		/// </summary>
		internal static bool DisableAutomaticFlatten = false;
	}
}
