using System;
using System.Drawing;
using System.Windows.Forms;

namespace PdfPrintingNet.PdfViewerNet
{
	/// <summary>
	///   Data of the viewer's CurrentPageChanged event.
	/// </summary>
	public class CurrentPageEventArgs : EventArgs
	{
		public CurrentPageEventArgs(int currentPageNumber)
		{
			CurrentPageNumber = currentPageNumber;
		}

		/// <summary>
		///   Gets the 1-based number of the page now shown.
		/// </summary>
		public int CurrentPageNumber { get; }
	}

	/// <summary>
	///   Data of the viewer's DocumentLoaded event.
	/// </summary>
	public class DocumentLoadedEventArgs : EventArgs
	{
		public DocumentLoadedEventArgs(string fileName)
		{
			FileName = fileName;
		}

		/// <summary>
		///   Gets the file name of the loaded document; null when it was loaded from bytes.
		/// </summary>
		public string FileName { get; }
	}

	/// <summary>
	///   Data of the viewer's DocumentClosed event.
	/// </summary>
	public class DocumentClosedEventArgs : EventArgs
	{
		public DocumentClosedEventArgs(string fileName)
		{
			FileName = fileName;
		}

		/// <summary>
		///   Gets the file name of the closed document; null when it was loaded from bytes.
		/// </summary>
		public string FileName { get; }
	}

	/// <summary>
	///   Data of the viewer's ZoomChanged event.
	/// </summary>
	public class ZoomEventArgs : EventArgs
	{
		public ZoomEventArgs(float zoomLevel)
		{
			ZoomLevel = zoomLevel;
		}

		/// <summary>
		///   Gets the new zoom factor (1.0 is 100 percent).
		/// </summary>
		public float ZoomLevel { get; }
	}

	/// <summary>
	///   What a selection holds.
	/// </summary>
	public enum SelectionType
	{
		Text,
		Image
	}

	/// <summary>
	///   Data of the viewer's SelectionChanged event.
	/// </summary>
	public class SelectionEventArgs : EventArgs
	{
		public SelectionEventArgs(int numberOfSelectedElements, SelectionType type)
		{
			NumberOfSelectedElements = numberOfSelectedElements;
			SelectionType = type;
		}

		/// <summary>
		///   Gets the number of selected characters and images.
		/// </summary>
		public int NumberOfSelectedElements { get; }

		/// <summary>
		///   Gets what was selected.
		/// </summary>
		public SelectionType SelectionType { get; }
	}

	/// <summary>
	///   Data of the viewer's display-area mouse events; set Cancel to skip the viewer's own handling.
	/// </summary>
	public class DisplayAreaMouseEventArgs : MouseEventArgs
	{
		public DisplayAreaMouseEventArgs(MouseEventArgs e)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
		}

		/// <summary>
		///   Gets or sets whether the viewer skips its own handling of the mouse event.
		/// </summary>
		public bool Cancel { get; set; }
	}

	/// <summary>
	///   Data of the viewer's DisplayAreaMouseMoveChanged event.
	/// </summary>
	public class DisplayAreaMouseMoveEventArgs : EventArgs
	{
		public DisplayAreaMouseMoveEventArgs(Point location)
		{
			Location = location;
		}

		/// <summary>
		///   Gets the mouse position in display-area coordinates.
		/// </summary>
		public Point Location { get; }
	}
}
