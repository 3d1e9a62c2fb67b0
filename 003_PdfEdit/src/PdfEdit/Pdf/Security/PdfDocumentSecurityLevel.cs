namespace PdfEdit.Pdf.Security
{
    /// <summary>
    /// The encryption algorithm of a document. The handler and the programs name the same levels
    /// differently, so each level has two equal-valued names.
    /// </summary>
    public enum PdfDocumentSecurityLevel
    {
        Unknown = 0,
        None = Unknown,

        RC4_40 = 1,
        Encrypted40Bit = RC4_40,

        RC4_128 = 2,
        Encrypted128Bit = RC4_128,

        RC4_Custom = 3,
        EncryptedCustom = RC4_Custom,

        AES_128 = 4,
        Encrypted128BitAES = AES_128,

        AES_256 = 5,
        Encrypted256BitAES = AES_256,

        /// <summary>
        /// AES 256 bit, revision 5 (the deprecated Adobe extension level 3).
        /// </summary>
        AES_256_Weak = 6,
        EncryptedWithRC4 = AES_256_Weak,
    }
}
