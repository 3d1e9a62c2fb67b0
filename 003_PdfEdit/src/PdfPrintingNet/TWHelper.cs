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
		/// </summary>
		internal static bool IsInteractive
		{
			get { return Application.MessageLoop; }
		}
	}
}
