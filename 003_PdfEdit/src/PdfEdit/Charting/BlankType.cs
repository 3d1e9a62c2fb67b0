/*
 * Choices for drawing blank chart points: skipped, interpolated, or zero.
 */
namespace PdfEdit.Charting
{
    public enum BlankType
    {
        NotPlotted,
        Interpolated,
        Zero
    }
}
