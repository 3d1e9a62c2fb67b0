namespace PdfEdit.Pdf.Security
{
    /// <summary>
    /// The encryption algorithm of a document with its key length and metadata setting.
    /// </summary>
    public class EncryptionAlgorithmInfo
    {
        int _keyLength;

        public PdfDocumentSecurityLevel Type { get; set; }

        /// <summary>
        /// The key length in bits. Until it is set it follows Type: 40 for RC4 40, 256 for the
        /// AES 256 bit types and 128 otherwise.
        /// </summary>
        public int KeyLength
        {
            get
            {
                if (_keyLength != 0)
                    return _keyLength;
                switch (Type)
                {
                    case PdfDocumentSecurityLevel.RC4_40:
                        return 40;
                    case PdfDocumentSecurityLevel.AES_256:
                    case PdfDocumentSecurityLevel.AES_256_Weak:
                        return 256;
                    default:
                        return 128;
                }
            }
            set { _keyLength = value; }
        }

        /// <summary>
        /// Whether the document's metadata stream is encrypted too. PDF's default is true.
        /// </summary>
        public bool EncryptMetaData { get; set; } = true;

        public bool EncryptEmbeddedFilesOnly { get; set; }
    }
}
