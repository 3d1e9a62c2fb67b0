namespace PdfPrintingNet
{
	/// <summary>
	/// A destination in the document: the 1-based page it points at (0 when none).
	/// </summary>
	internal class PdfDestination
	{
		internal PdfDestination(int pageNumber)
		{
			PageNumber = pageNumber;
		}

		internal int PageNumber { get; }
	}

	/// <summary>
	/// An action of a link or bookmark: the engine's action type (1 go-to, 2 remote go-to, 3 URI,
	/// 4 launch) and its URI or file path.
	/// </summary>
	internal class PdfAction
	{
		internal PdfAction(uint type, string value)
		{
			Type = type;
			Value = value;
		}

		internal uint Type { get; }

		internal string Value { get; }
	}

	/// <summary>
	/// Where a link leads: a page (Value is its number), a URL or an application to launch.
	/// </summary>
	internal class Destination
	{
		public Destination(PdfDestination dest, PdfAction previousAction)
		{
			if (dest != null && dest.PageNumber > 0)
			{
				Type = DestinationType.ScrollToPage;
				PageNumber = dest.PageNumber;
				Value = dest.PageNumber;
			}
			else if (previousAction != null && previousAction.Type == 3)
			{
				Type = DestinationType.ExecuteURL;
				Value = previousAction.Value;
			}
			else if (previousAction != null && previousAction.Type == 4)
			{
				Type = DestinationType.LaunchApplication;
				Value = previousAction.Value;
			}
		}

		public DestinationType Type { get; }

		public object Value { get; }

		public int PageNumber { get; }
	}
}
