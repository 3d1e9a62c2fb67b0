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
	}
}
