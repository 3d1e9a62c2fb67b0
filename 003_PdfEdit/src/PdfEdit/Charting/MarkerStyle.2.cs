namespace PdfEdit.Charting
{
}
