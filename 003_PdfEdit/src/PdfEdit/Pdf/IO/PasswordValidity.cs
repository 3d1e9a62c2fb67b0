namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Which password of an encrypted document a given password matched.
    /// </summary>
    public enum PasswordValidity
    {
        Invalid,
        UserPassword,
        OwnerPassword,
    }
}
