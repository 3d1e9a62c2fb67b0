using System.Collections.ObjectModel;

namespace PdfPrintingNet
{
    /// <summary>
    /// Represents a collection of PdfBookmarks.
    /// </summary>
    public class PdfBookmarkCollection : Collection<PdfBookmark>
    {
    }
}
