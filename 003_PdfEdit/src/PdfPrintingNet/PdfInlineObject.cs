/*
 * Page element subclass with only an empty constructor beyond PageElement.
 */
namespace PdfPrintingNet
{
	internal class PdfInlineObject : PageElement
	{
		public PdfInlineObject()
		{
		}
	}
}
