/*
 * Page element that carries a Destination built from a PDF destination and the preceding action.
 */
namespace PdfPrintingNet
{
	internal class PdfPageLink : PageElement
	{
		public PdfPageLink(PdfDestination dest, PdfAction previousAction)
		{
			this.destination = new Destination(dest, previousAction);
		}

		public Destination Destination
		{
			get
			{
				return this.destination;
			}
		}

		private Destination destination;
	}
}
