/*
 * Rendering target codes; NONE is 0 and UWP stands apart at 10.
 */
namespace PdfEdit.Drawing
{
    internal enum XGraphicTargetContext
    {
        NONE = 0,
        CORE = 1,
        GDI = 2,
        WPF = 3,
        UWP = 10,
    }
}
