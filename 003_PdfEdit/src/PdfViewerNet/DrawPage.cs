using System.Drawing;

namespace PdfViewerNet
{
	/// <summary>
	///   A page waiting to be rendered or already rendered into the viewer's bitmap cache.
	/// </summary>
	internal class DrawPage
	{
		private volatile bool isRendering;

		public DrawPage()
		{
		}

		/// <summary>
		///   Gets or sets the 1-based page number.
		/// </summary>
		public int PageNumber { get; set; }

		/// <summary>
		///   Gets or sets the rendered page bitmap; null until the page is rendered.
		/// </summary>
		public Bitmap Image { get; set; }

		/// <summary>
		///   Gets or sets whether a render thread is working on this page (set on the UI thread, read by the timer).
		/// </summary>
		public bool IsRendering
		{
			get { return isRendering; }
			set { isRendering = value; }
		}
	}
}
