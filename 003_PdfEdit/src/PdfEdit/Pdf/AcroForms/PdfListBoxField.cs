using System;
using PdfEdit.Pdf.Annotations;

namespace PdfEdit.Pdf.AcroForms
{
    /// <summary>
    /// A list box field (/FT /Ch without the combo flag) that is its own widget.
    /// </summary>
    public sealed class PdfListBoxField : PdfWidgetAnnotation
    {
        public PdfListBoxField(PdfDocument document) : base(document)
        {
        }

        /// <summary>
        /// Selects the options (/Opt) at these positions: /I lists them in ascending order, /V
        /// holds the option, or an array of the options when there are several.
        /// </summary>
        public int[] SelectedIndices
        {
            set
            {
                int[] sorted = (int[])value.Clone();
                Array.Sort(sorted);
                PdfArray options = Elements.GetArray("/Opt");
                PdfArray indices = new PdfArray(_document);
                PdfArray selected = new PdfArray(_document);
                foreach (int index in sorted)
                {
                    indices.Elements.Add(new PdfInteger(index));
                    selected.Elements.Add(options.Elements[index]);
                }
                Elements["/I"] = indices;
                Elements["/V"] = sorted.Length == 1 ? selected.Elements[0] : selected;
            }
        }
    }
}
