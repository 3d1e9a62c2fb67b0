namespace PdfViewerNet
{
	/// <summary>
	///   Keys of the viewer's language strings (Helper.LanguageStrings) used by the toolbar.
	/// </summary>
	internal static class MessageHelper
	{
		public const string PdfViewerNetCurrentZoomLevelPct = "PdfViewerNetCurrentZoomLevelPct";

		public const string PdfViewerNetDefaultZoomLevelPct = "PdfViewerNetDefaultZoomLevelPct";
	}
}
