using System.Collections.Generic;
using System.Windows.Forms;

namespace PdfViewerNet
{
	/// <summary>
	///   The viewer's own helpers: its language strings (English), the maps that name document
	///   info and permission entries, and layout helpers for the toolbar controls.
	/// </summary>
	internal static class Helper
	{
		/// <summary>
		///   Set by a WPF host; then toolbar controls keep their designed height when resized.
		/// </summary>
		internal static bool IsCalledFromWPF;

		/// <summary>
		///   The texts of the viewer's menus, toolbar and dialogs by key.
		/// </summary>
		internal static Dictionary<string, string> LanguageStrings = new Dictionary<string, string>
		{
			{ "viewer.contextmenu.copy", "Copy" },
			{ "viewer.contextmenu.selectall", "Select All" },
			{ "viewer.contextmenu.documentinfo", "Document Info" },
			{ "LanguageSettingPdfViewControlCaseSensitive", "Match &case" },
			{ "LanguageSettingPdfViewControlWholeWordsOnly", "Match &whole word" },
			{ MessageHelper.PdfViewerNetCurrentZoomLevelPct, "Fit to page" },
			{ MessageHelper.PdfViewerNetDefaultZoomLevelPct, "Actual size" },
		};

		/// <summary>
		///   Maps a document info key of the engine to its language-string key. The engine's
		///   keys are already English, so none are renamed.
		/// </summary>
		internal static Dictionary<string, string> DocumentInfoPropertiesTranslationMap = new Dictionary<string, string>();

		/// <summary>
		///   Maps a permission key or value of the engine to its language-string key. The
		///   engine's keys and values are already English, so none are renamed.
		/// </summary>
		internal static Dictionary<string, string> PermissionPropertiesTranslationMap = new Dictionary<string, string>();

		/// <summary>
		///   Whether documents are loaded without flattening form fields into the page (the engine's setting).
		/// </summary>
		internal static bool DisableAutomaticFlatten
		{
			get { return PdfPrintingNet.Helper.DisableAutomaticFlatten; }
		}

		/// <summary>
		///   Gets the Y position that centres a control vertically in a container of the given height.
		/// </summary>
		internal static int GetY(Control control, int containerHeight)
		{
			return (containerHeight - control.Height) / 2;
		}

		/// <summary>
		///   Puts back a control's designed height after a resize when hosted in WPF.
		/// </summary>
		internal static void RestoreOriginalHeightIfWPF(Control control, int originalHeight)
		{
			if (IsCalledFromWPF && control.Height != originalHeight)
			{
				control.Height = originalHeight;
			}
		}
	}
}
