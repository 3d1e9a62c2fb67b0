/*
 * First-point handling: move to it, line to it, or skip it.
 */
namespace PdfEdit.Drawing
{
    internal enum PathStart
    {
        MoveTo1st,
        LineTo1st,
        Ignore1st
    }
}
