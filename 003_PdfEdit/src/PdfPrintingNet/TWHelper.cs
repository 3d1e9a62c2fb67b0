using System.Windows.Forms;

namespace TWHelper
{
	/// <summary>
	/// Whether the library runs inside a user's window loop (DocumentPrint imports this namespace).
	/// </summary>
	internal static class UserInterface
	{
		/// <summary>
		/// True on a thread running a WinForms message loop, such as a toolbar button handler;
		/// false for console programs, services and test runs, where no modal window may wait.
		/// Mono clears MessageLoop when a modal dialog (such as the print dialog) closes, while the
		/// application's loop still runs, so an open window counts too.
		/// </summary>
		internal static bool IsInteractive
		{
			get { return Application.MessageLoop || Application.OpenForms.Count > 0; }
		}
	}
}
