/*
 * Declares a page element subclass with no members beyond its constructor.
 */
namespace PdfPrintingNet
{
	internal class PdfShadingObject : PageElement
	{
		public PdfShadingObject()
		{
		}
	}
}
