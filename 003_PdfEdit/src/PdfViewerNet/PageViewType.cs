namespace PdfViewerNet
{
	/// <summary>
	///   How the viewer lays out pages: one page at a time or all pages in one scrolling strip.
	/// </summary>
	public enum PageViewType
	{
		Single,
		Continuous
	}
}
