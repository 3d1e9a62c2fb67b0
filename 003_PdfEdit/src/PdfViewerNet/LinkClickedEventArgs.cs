using System;
using PdfPrintingNet;

namespace PdfViewerNet
{
	/// <summary>
	///   Data of the viewer's LinkClicked event: what kind of link was clicked and its target
	///   (a 1-based page number or a URL). Pass it to ExecuteLink to follow the link.
	/// </summary>
	public class LinkClickedEventArgs : EventArgs
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="LinkClickedEventArgs" /> class.
		/// </summary>
		/// <param name="linkType">The kind of link.</param>
		/// <param name="linkValue">The link target.</param>
		/// <param name="handled">Whether the link has already been followed.</param>
		public LinkClickedEventArgs(DestinationType linkType, object linkValue, bool handled)
		{
			LinkType = linkType;
			LinkValue = linkValue;
			Handled = handled;
		}

		/// <summary>
		///   Gets the kind of link.
		/// </summary>
		public DestinationType LinkType { get; }

		/// <summary>
		///   Gets or sets the link target: an <c>int</c> page number or a <c>string</c> URL.
		/// </summary>
		public object LinkValue { get; set; }

		/// <summary>
		///   Gets or sets whether the link has already been followed.
		/// </summary>
		public bool Handled { get; set; }
	}
}
