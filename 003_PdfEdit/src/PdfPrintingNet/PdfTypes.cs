namespace PdfPrintingNet
{
	/// <summary>
	/// Page rotation, clockwise in quarter turns (the engine's rotate argument).
	/// </summary>
	internal enum PdfRotation
	{
		Rotate0 = 0,
		Rotate90 = 1,
		Rotate180 = 2,
		Rotate270 = 3,
	}

	/// <summary>
	/// How a page is rendered: with its annotations, for printing.
	/// </summary>
	[System.Flags]
	internal enum PdfRenderFlags
	{
		None = 0,
		Annotations = 1,
		ForPrinting = 2,
	}

	/// <summary>
	/// Kind of a page element (the engine's page object types, then links).
	/// </summary>
	internal enum PageElementType
	{
		Unknown = 0,
		Text = 1,
		Path = 2,
		Image = 3,
		Shading = 4,
		Form = 5,
		Inline = 6,
		Link = 7,
		WebLink = 8,
	}

	/// <summary>
	/// What following a link does.
	/// </summary>
	public enum DestinationType
	{
		None = 0,
		ScrollToPage,
		ExecuteURL,
		LaunchApplication,
	}

	/// <summary>
	/// What the document's security settings allow (from the engine's permission bits).
	/// </summary>
	public class DocumentPermissions
	{
		internal DocumentPermissions(uint permissions)
		{
			ExtractContent = (permissions & 0x10) != 0;
			ExtractContentAccessibility = (permissions & 0x200) != 0;
		}

		public bool ExtractContent { get; }

		public bool ExtractContentAccessibility { get; }
	}
}
