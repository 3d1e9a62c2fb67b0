/*
 * Data label content: none, a percentage, or the value.
 */
namespace PdfEdit.Charting
{
    public enum DataLabelType
    {
        None = 0,
        Percent = 1,
        Value = 2
    }
}
