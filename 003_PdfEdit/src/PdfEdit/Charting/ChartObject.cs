/*
 * Chart element that can be created empty or from an existing DocumentObject.
 */
namespace PdfEdit.Charting
{
    public class ChartObject : DocumentObject
    {
        public ChartObject()
        {

        }

        internal ChartObject(DocumentObject baseObject)
            : base(baseObject)
        {

        }
    }
}
