namespace PdfPrintingNet
{
	/// <summary>
	/// One entry of the document outline: its title, the 1-based page it leads to (0 when none)
	/// and its child entries.
	/// </summary>
	public class PdfBookmark
	{
		internal PdfBookmark(string title, int pageNumber)
		{
			Title = title;
			PageNumber = pageNumber;
		}

		public string Title { get; }

		public int PageNumber { get; }

		public PdfBookmarkCollection Children { get; } = new PdfBookmarkCollection();
	}
}
