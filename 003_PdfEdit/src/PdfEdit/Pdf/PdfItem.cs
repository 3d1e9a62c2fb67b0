namespace PdfEdit.Pdf
{
    /// <summary>
    /// Base of every PDF value: names, numbers, strings, references, arrays and dictionaries.
    /// ToString gives the value as it is written in a file.
    /// </summary>
    public abstract class PdfItem
    {
        /// <summary>
        /// Writes the value itself; an indirect object's "n g obj" frame is written by PdfWriter.
        /// </summary>
        internal virtual void WriteObject(PdfEdit.Pdf.IO.PdfWriter writer)
        {
            writer.WriteRaw(ToString());
        }
    }
}
