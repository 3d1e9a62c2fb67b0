namespace PdfEdit.Pdf.Security
{
    /// <summary>
    /// The passwords, algorithm and permissions a document is saved with.
    /// </summary>
    public sealed class PdfSecuritySettings
    {
        readonly PdfDocument _document;

        /// <summary>
        /// Set when the document was opened with its owner password; true for a document that
        /// was not encrypted.
        /// </summary>
        internal bool _hasOwnerPermissions = true;

        internal PdfSecuritySettings(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// The algorithm used on save; null until a password is set or an encrypted file is opened.
        /// </summary>
        public EncryptionAlgorithmInfo PdfDocumentEncryptionAlgorithm { get; set; }

        public bool HasOwnerPermissions
        {
            get { return _hasOwnerPermissions; }
        }

        public string OwnerPassword
        {
            set { SecurityHandler.OwnerPassword = value; }
        }

        public string UserPassword
        {
            set { SecurityHandler.UserPassword = value; }
        }

        /// <summary>
        /// The document's handler, created when a password or permission is first set.
        /// </summary>
        PdfStandardSecurityHandler SecurityHandler
        {
            get
            {
                if (_document._securityHandler == null)
                    _document._securityHandler = new PdfStandardSecurityHandler(_document);
                return _document._securityHandler;
            }
        }

        bool GetPermission(PdfUserAccessPermission flag)
        {
            // Without a handler the document is not encrypted and everything is permitted.
            if (_document._securityHandler == null)
                return true;
            return (_document._securityHandler.Permission & flag) != 0;
        }

        void SetPermission(PdfUserAccessPermission flag, bool value)
        {
            PdfUserAccessPermission permission = SecurityHandler.Permission;
            SecurityHandler.Permission = value ? permission | flag : permission & ~flag;
        }

        public bool PermitPrint
        {
            get { return GetPermission(PdfUserAccessPermission.PermitPrint); }
            set { SetPermission(PdfUserAccessPermission.PermitPrint, value); }
        }

        public bool PermitModifyDocument
        {
            get { return GetPermission(PdfUserAccessPermission.PermitModifyDocument); }
            set { SetPermission(PdfUserAccessPermission.PermitModifyDocument, value); }
        }

        public bool PermitExtractContent
        {
            get { return GetPermission(PdfUserAccessPermission.PermitExtractContent); }
            set { SetPermission(PdfUserAccessPermission.PermitExtractContent, value); }
        }

        public bool PermitAnnotations
        {
            get { return GetPermission(PdfUserAccessPermission.PermitAnnotations); }
            set { SetPermission(PdfUserAccessPermission.PermitAnnotations, value); }
        }

        public bool PermitFormsFill
        {
            get { return GetPermission(PdfUserAccessPermission.PermitFormsFill); }
            set { SetPermission(PdfUserAccessPermission.PermitFormsFill, value); }
        }

        public bool PermitAccessibilityExtractContent
        {
            get { return GetPermission(PdfUserAccessPermission.PermitAccessibilityExtractContent); }
            set { SetPermission(PdfUserAccessPermission.PermitAccessibilityExtractContent, value); }
        }

        public bool PermitAssembleDocument
        {
            get { return GetPermission(PdfUserAccessPermission.PermitAssembleDocument); }
            set { SetPermission(PdfUserAccessPermission.PermitAssembleDocument, value); }
        }

        public bool PermitFullQualityPrint
        {
            get { return GetPermission(PdfUserAccessPermission.PermitFullQualityPrint); }
            set { SetPermission(PdfUserAccessPermission.PermitFullQualityPrint, value); }
        }
    }
}
