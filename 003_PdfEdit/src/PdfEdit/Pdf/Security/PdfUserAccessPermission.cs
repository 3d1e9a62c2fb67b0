using System;

namespace PdfEdit.Pdf.Security
{
    /// <summary>
    /// The bits of the /P entry of the encryption dictionary.
    /// </summary>
    [Flags]
    internal enum PdfUserAccessPermission
    {
        Unknown = 0,
        PermitPrint = 1 << 2,
        PermitModifyDocument = 1 << 3,
        PermitExtractContent = 1 << 4,
        PermitAnnotations = 1 << 5,
        PermitFormsFill = 1 << 8,
        PermitAccessibilityExtractContent = 1 << 9,
        PermitAssembleDocument = 1 << 10,
        PermitFullQualityPrint = 1 << 11,

        /// <summary>
        /// Every bit set except the two lowest, which must be 0.
        /// </summary>
        PermitAll = -4,
    }
}
