/*
 * Opens a PDF with the owner password, the user password or none, shows its permissions and
 * encryption, and saves a copy of its pages under newly chosen encryption, passwords and user
 * permissions. The three open buttons all go through OpenFile, which keeps the document in
 * _inputPdfDocument and calls FillFields to copy its security settings into the controls. The
 * algorithm display strings are both the combo box items and the keys that GetEncryption and
 * GetEncryptionAlgorithmName map to and from PdfDocumentSecurityLevel.
 * EnableFieldsForSelectedAlgorithm and the CheckedChanged handlers keep the permission boxes
 * consistent with the chosen algorithm. Output controls stay disabled until a document opens, and
 * btnProtect_Click then validates, builds and saves the copy.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using PdfEdit.Pdf.Security;

namespace PDFProtection
{
    public partial class PDFProtectionForm : Form
    {
        /// <summary>
        /// Display names of the algorithms. They are shown in the combo box and compared with
        /// Equals throughout, so changing one string changes every match against it.
        /// </summary>
        private const string NONE = "None";
        private const string RC4_40 = "RC4 40 bits";
        private const string RC4_Custom = "RC4 Custom bits";
        private const string RC4_128 = "RC4 128 bits";
        private const string AES_128 = "AES 128 bits";
        private const string AES_256_Weak = "AES Weak 256 bits";
        private const string AES_256 = "AES 256";

        /// <summary>
        /// Document from the last open attempt. It is null before any open and after a failed one,
        /// and btnProtect_Click refuses to save while it is null.
        /// </summary>
        private PdfDocument _inputPdfDocument;
        /// <summary>
        /// Holds the company and license key that btnProtect_Click passes to SetLicenseInfo. It is
        /// filled by ConfigFile.SetConfigFromIni in the constructor.
        /// </summary>
        private ConfigFile _configFile = new ConfigFile();

        public PDFProtectionForm()
        {
            InitializeComponent();
            // Input-only state: every output control stays disabled until OpenFile succeeds.
            EnableFields(false);
            // Clears the sample texts set at design time, so nothing shows before a document is
            // opened.
            lPermissions.Text = "";
            lEncryption.Text = "";
            tbOutputFile.Enabled = false;
            btnSaveFileName.Enabled = false;
            // Replaces the combo box items with the list built from the constants above, so items
            // and comparisons use the same strings.
            cmbxEncryptionAlgorithm.DataSource = GetEncryptionAlgorithmsList();
            ConfigFile.SetConfigFromIni(_configFile);
        }

        private List<string> GetEncryptionAlgorithmsList()
        {
            // The order here is the order in the drop-down, and NONE comes first.
            return new List<string>
                { NONE, RC4_40, RC4_Custom, RC4_128, AES_128, AES_256_Weak, AES_256 };
        }


        private void btnOpenFileName_Click(object sender, EventArgs e)
        {
            var fd = new OpenFileDialog();
            fd.Filter = "PDF documents(*.pdf)|*.pdf";
            if (fd.ShowDialog() == DialogResult.OK)
            {
                tbInputFile.Text = fd.FileName;
            }
        }

        /// <summary>
        /// Linear search by display text. If nothing matches, the selection is left unchanged. A
        /// changed SelectedIndex raises SelectedIndexChanged, which resets the key length and the
        /// metadata box.
        /// </summary>
        private void SelectEncryptionAlgorithm(string encryptionAlgorithm)
        {
            for (var i = 0; i < cmbxEncryptionAlgorithm.Items.Count; i++)
            {
                if (cmbxEncryptionAlgorithm.Items[i].ToString().Equals(encryptionAlgorithm))
                {
                    cmbxEncryptionAlgorithm.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Maps the document's handler back to a display name, and a null handler means NONE.
        /// EncryptedWithRC4 maps to AES_256_Weak, mirroring GetEncryption. Unlisted types fall
        /// through to NONE.
        /// </summary>
        private string GetEncryptionAlgorithmName(PdfStandardSecurityHandler securityHandler)
        {
            if (securityHandler == null)
                return NONE;

            if (securityHandler.EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.Encrypted128BitAES)
                return AES_128;

            if (securityHandler.EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.Encrypted256BitAES)
                return AES_256;

            if (securityHandler.EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.EncryptedWithRC4)
                return AES_256_Weak;

            if (securityHandler.EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.None)
                return NONE;

            if (securityHandler.EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.Encrypted40Bit)
                return RC4_40;

            if (securityHandler.EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.Encrypted128Bit)
                return RC4_128;

            if (securityHandler.EncryptionAlgorithm.Type == PdfDocumentSecurityLevel.EncryptedCustom)
                return RC4_Custom;

            return NONE;
        }

        /// <summary>
        /// Appends to a comma-separated list only when addPermission is true. Example: "" plus
        /// Print gives "Print", then Annotations gives "Print, Annotations", and a false flag
        /// leaves the string as it was.
        /// </summary>
        private void AddPermissionStr(ref string currentPermissions, string newPermission, bool addPermission)
        {
            if (!addPermission)
            {
                return;
            }
            if (!string.IsNullOrEmpty(currentPermissions))
            {
                currentPermissions += ", ";
            }
            currentPermissions += newPermission;
        }

        /// <summary>
        /// Mirrors the opened document into the controls: the permission summary, the checkboxes,
        /// the algorithm, the metadata flag and the raw handler entries.
        /// </summary>
        private void FillFields(PdfDocument pdfDocument)
        {
            var permissionsStr = "";
            AddPermissionStr(ref permissionsStr, "Has owner permissions", pdfDocument.SecuritySettings.HasOwnerPermissions);
            AddPermissionStr(ref permissionsStr, "Print", pdfDocument.SecuritySettings.PermitPrint);
            AddPermissionStr(ref permissionsStr, "Full quality print", pdfDocument.SecuritySettings.PermitFullQualityPrint);
            AddPermissionStr(ref permissionsStr, "Extract content", pdfDocument.SecuritySettings.PermitExtractContent);
            AddPermissionStr(ref permissionsStr, "Accessibility extract content", pdfDocument.SecuritySettings.PermitAccessibilityExtractContent);
            AddPermissionStr(ref permissionsStr, "Annotations", pdfDocument.SecuritySettings.PermitAnnotations);
            AddPermissionStr(ref permissionsStr, "Modify document", pdfDocument.SecuritySettings.PermitModifyDocument);
            AddPermissionStr(ref permissionsStr, "Assemble document", pdfDocument.SecuritySettings.PermitAssembleDocument);
            AddPermissionStr(ref permissionsStr, "Forms fill", pdfDocument.SecuritySettings.PermitFormsFill);

            lPermissions.Text = permissionsStr;

            // Each assignment can raise a CheckedChanged handler, which copies the value onto
            // linked boxes while RC4 40 is the selected algorithm.
            cbPermitAccessibilityExtractContent.Checked = pdfDocument.SecuritySettings.PermitAccessibilityExtractContent;
            cbPermitAnnotations.Checked = pdfDocument.SecuritySettings.PermitAnnotations;
            cbPermitAssembleDocument.Checked = pdfDocument.SecuritySettings.PermitAssembleDocument;
            cbPermitExtractContent.Checked = pdfDocument.SecuritySettings.PermitExtractContent;
            cbPermitFormsFill.Checked = pdfDocument.SecuritySettings.PermitFormsFill;
            cbPermitFullQualityPrint.Checked = pdfDocument.SecuritySettings.PermitFullQualityPrint;
            cbPermitModifyDocument.Checked = pdfDocument.SecuritySettings.PermitModifyDocument;
            cbPermitPrint.Checked = pdfDocument.SecuritySettings.PermitPrint;

            // Selecting first matters: the SelectedIndexChanged handler sets cbEncryptMetaData,
            // and the next lines then overwrite it with the document's actual flag.
            SelectEncryptionAlgorithm(GetEncryptionAlgorithmName(pdfDocument.SecurityHandler));
            lEncryption.Text = GetEncryptionAlgorithmName(pdfDocument.SecurityHandler);
            // The null check covers unencrypted documents, which leave the box unchecked.
            cbEncryptMetaData.Checked = pdfDocument.SecurityHandler != null && pdfDocument.SecurityHandler.EncryptionAlgorithm.EncryptMetaData;
            if (cbEncryptMetaData.Checked)
            {
                lEncryption.Text += ", Encrypt meta data";
            }

            // Cleared on every open, so entries from a previously opened document do not remain.
            lbAdditionalInfo.Items.Clear();
            if (pdfDocument.SecurityHandler != null)
            {
                foreach (var item in pdfDocument.SecurityHandler.Elements)
                {
                    lbAdditionalInfo.Items.Add(item.Key + " = " + item.Value);
                }
            }

            // Reapplies the algorithm rules after loading, because OpenFile enabled everything
            // through EnableFields(true). With NONE this also checks every permission box.
            EnableFieldsForSelectedAlgorithm();
        }

        /// <summary>
        /// Coarse switch for all output settings. EnableFieldsForSelectedAlgorithm then narrows
        /// which ones are usable.
        /// </summary>
        private void EnableFields(bool enable)
        {
            gbPermissions.Enabled = enable;
            tbKeyLength.Enabled = enable;
            cbEncryptMetaData.Enabled = enable;
            cmbxEncryptionAlgorithm.Enabled = enable;
            btnProtect.Enabled = enable;

            lbAdditionalInfo.Enabled = enable;

            tbOutputUserPassword.Enabled = enable;
            tbOutputOwnerPassword.Enabled = enable;
        }

        private void btnOpenPdfWithOwnerPassword_Click(object sender, EventArgs e)
        {
            // Stores the result even when it is null, so a failed open discards any previously
            // opened document.
            _inputPdfDocument = OpenFile( tbInputOwnerPassword.Text);
        }

        /// <summary>
        /// Applies the per-algorithm rules. Metadata encryption is allowed except for NONE, RC4 40
        /// and RC4 Custom, and the key length is editable only for RC4 Custom. Under RC4 40 the
        /// four extended permissions are disabled and follow their base permission.
        /// </summary>
        private void EnableFieldsForSelectedAlgorithm()
        {
            var algorithm = cmbxEncryptionAlgorithm.SelectedItem.ToString();

            var rc4_40 = algorithm.Equals(RC4_40);
            var rc4_custom = algorithm.Equals(RC4_Custom);
            var noEncryption = algorithm.Equals(NONE);

            cbEncryptMetaData.Enabled = !noEncryption && !rc4_40 && !rc4_custom;
               
            gbPermissions.Enabled = !noEncryption;
            tbKeyLength.Enabled = algorithm.Equals(RC4_Custom);

            cbPermitAccessibilityExtractContent.Enabled = !noEncryption && !rc4_40;
            cbPermitAssembleDocument.Enabled = !noEncryption && !rc4_40;
            cbPermitFormsFill.Enabled = !noEncryption && !rc4_40;
            cbPermitFullQualityPrint.Enabled = !noEncryption && !rc4_40;

            // Without encryption every permission is granted. The key length and the metadata flag
            // are cleared to match.
            if (noEncryption)
            {
                CheckAllPermissions();
                tbKeyLength.Text = "";
                cbEncryptMetaData.Checked = false;
            }

            // Under RC4 40, assemble and forms fill follow modify, accessibility extract follows
            // extract, and full quality print follows print. The CheckedChanged handlers below
            // keep this link when the user toggles the base boxes.
            if (rc4_40)
            {
                cbPermitAssembleDocument.Checked = cbPermitModifyDocument.Checked;
                cbPermitFormsFill.Checked = cbPermitModifyDocument.Checked;

                cbPermitAccessibilityExtractContent.Checked = cbPermitExtractContent.Checked;
                cbPermitFullQualityPrint.Checked = cbPermitPrint.Checked;
            }
        }

        private void cmbxEncryptionAlgorithm_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs first, so for NONE the key length and metadata flag are already cleared before
            // the early return.
            EnableFieldsForSelectedAlgorithm();
            var algorithm = cmbxEncryptionAlgorithm.SelectedItem.ToString();

            if (algorithm.Equals(NONE))
                return;

            // Default key length by algorithm: RC4 128, AES 128 and RC4 Custom give 128, RC4 40
            // gives 40, and the AES 256 variants give 256.
            tbKeyLength.Text = algorithm.Equals(RC4_128) || algorithm.Equals(AES_128) || algorithm.Equals(RC4_Custom)
                ? "128"
                : "256";
            if (algorithm.Equals(RC4_40))
            {
                tbKeyLength.Text = "40";
            }
            // Checked only for RC4 40 and RC4 Custom and cleared for every other algorithm.
            cbEncryptMetaData.Checked = algorithm.Equals(RC4_40) || algorithm.Equals(RC4_Custom);
        }

        private void btnOpenPDFWithUserPassword_Click(object sender, EventArgs e)
        {
            _inputPdfDocument = OpenFile(tbInputUserPassword.Text);
        }

        private void btnSaveFileName_Click(object sender, EventArgs e)
        {
            var fd = new SaveFileDialog();
            fd.Filter = "PDF documents(*.pdf)|*.pdf";
            if (fd.ShowDialog() == DialogResult.OK)
            {
                tbOutputFile.Text = fd.FileName;
            }
        }

        /// <summary>
        /// Inverse of GetEncryptionAlgorithmName. Any unmatched name, including NONE, yields
        /// PdfDocumentSecurityLevel.None.
        /// </summary>
        private PdfDocumentSecurityLevel GetEncryption(string name)
        {
            if (name.Equals(RC4_40))
                return PdfDocumentSecurityLevel.Encrypted40Bit;
            if (name.Equals(RC4_128))
                return PdfDocumentSecurityLevel.Encrypted128Bit;
            if (name.Equals(RC4_Custom))
                return PdfDocumentSecurityLevel.EncryptedCustom;
            if (name.Equals(AES_128))
                return PdfDocumentSecurityLevel.Encrypted128BitAES;
            if (name.Equals(AES_256))
                return PdfDocumentSecurityLevel.Encrypted256BitAES;
            if (name.Equals(AES_256_Weak))
                return PdfDocumentSecurityLevel.EncryptedWithRC4;

            return PdfDocumentSecurityLevel.None;
        }

        /// <summary>
        /// The checks run in order, and each failed check stops the save: output name, opened
        /// document, then at least one password when encrypting.
        /// </summary>
        private void btnProtect_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(tbOutputFile.Text.Trim()))
            {
                MessageBox.Show("You first need to set output PDF document name.", "PDF Protect", MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }
            if (_inputPdfDocument == null)
            {
                MessageBox.Show("You first need to open PDF document which you want to (un)protect.", "PDF Protect",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            var type = GetEncryption(cmbxEncryptionAlgorithm.SelectedItem.ToString());
            if (type != PdfDocumentSecurityLevel.None && string.IsNullOrEmpty(tbOutputOwnerPassword.Text) && string.IsNullOrEmpty(tbOutputUserPassword.Text))
            {
                MessageBox.Show("To use encryption, you need to set owner or user password.", "PDF Protect",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // An encrypted output needs an owner password, so the user password is copied into the
            // text box. That change stays visible on the form.
            if (type != PdfDocumentSecurityLevel.None && string.IsNullOrEmpty(tbOutputOwnerPassword.Text))
            {
                MessageBox.Show("Owner password will be set to the same value as it is user password.", "PDF Protect",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                tbOutputOwnerPassword.Text = tbOutputUserPassword.Text;
            }

            // With no encryption this only informs the user, and the save still goes ahead.
            if (type == PdfDocumentSecurityLevel.None)
            {
                if (!string.IsNullOrEmpty(tbOutputOwnerPassword.Text) || !string.IsNullOrEmpty(tbOutputUserPassword.Text))
                {
                    MessageBox.Show("If no encryption is used, owner/user password are ignored.", "PDF Protect",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            // Builds a fresh document and adds the input's pages. The input's own security
            // settings are therefore not carried over, only the values set below.
            var doc = new PdfDocument();
            foreach (var page in _inputPdfDocument.Pages)
            {
                doc.AddPage(page);
            }

            doc.SecuritySettings.OwnerPassword = tbOutputOwnerPassword.Text;
            doc.SecuritySettings.UserPassword = tbOutputUserPassword.Text;
            doc.SecuritySettings.PdfDocumentEncryptionAlgorithm.Type = type;
            doc.SecuritySettings.PdfDocumentEncryptionAlgorithm.EncryptMetaData = cbEncryptMetaData.Checked;
            // The key length text is read only for RC4 Custom. Every other algorithm uses its
            // fixed length.
            if (type == PdfDocumentSecurityLevel.EncryptedCustom)
                doc.SecuritySettings.PdfDocumentEncryptionAlgorithm.KeyLength = int.Parse(tbKeyLength.Text);

            doc.SecuritySettings.PermitAccessibilityExtractContent = cbPermitAccessibilityExtractContent.Checked;
            doc.SecuritySettings.PermitAnnotations = cbPermitAnnotations.Checked;
            doc.SecuritySettings.PermitAssembleDocument = cbPermitAssembleDocument.Checked;
            doc.SecuritySettings.PermitExtractContent = cbPermitExtractContent.Checked;
            doc.SecuritySettings.PermitFormsFill = cbPermitFormsFill.Checked;
            doc.SecuritySettings.PermitFullQualityPrint = cbPermitFullQualityPrint.Checked;
            doc.SecuritySettings.PermitModifyDocument = cbPermitModifyDocument.Checked;
            doc.SecuritySettings.PermitPrint = cbPermitPrint.Checked;

            try
            {
                // License information is applied only when the config has both a company and a
                // key.
                if (!string.IsNullOrEmpty(_configFile.Company) && !string.IsNullOrEmpty(_configFile.LicenseKey))
                {
                    doc.SetLicenseInfo(_configFile.Company, _configFile.LicenseKey);
                }

                // Any exception from saving is caught below and shown, and the form stays as it
                // was.
                doc.Save(tbOutputFile.Text);
                MessageBox.Show("PDF document successfully saved.", "PDF Protect",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in protecting PDF document. " + ex.Message, "PDF Protect",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Opens tbInputFile in Modify mode. An empty password takes the overload without a
        /// password. On success it enables the output settings and fills them from the document. On
        /// failure it shows the error and returns null.
        /// </summary>
        private PdfDocument OpenFile(string password = "")
        {
            PdfDocument doc = null;
            try
            {
                doc = string.IsNullOrEmpty(password) ? PdfReader.Open(tbInputFile.Text, PdfDocumentOpenMode.Modify) : PdfReader.Open(tbInputFile.Text, password, PdfDocumentOpenMode.Modify);
                EnableFields(true);
                FillFields(doc);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erorr in opening document. " + ex.Message, "Open PDF", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return null;
            }
            finally
            {
                // The finally block runs on both paths, so the output file name and its browse
                // button become usable only when a document was loaded.
                tbOutputFile.Enabled = doc != null;
                btnSaveFileName.Enabled = doc != null;
                if (doc == null)
                {
                    EnableFields(false);
                }
            }
            return doc;
        }

        private void btnOpenPDfWithoutPassword_Click(object sender, EventArgs e)
        {
            _inputPdfDocument = OpenFile();
        }

        /// <summary>
        /// Keeps full quality print in step with print while RC4 40 is selected. Other algorithms
        /// let the two differ.
        /// </summary>
        private void cbPermitPrint_CheckedChanged(object sender, EventArgs e)
        {
            if (cmbxEncryptionAlgorithm.SelectedItem.ToString().Equals(RC4_40))
            {
                cbPermitFullQualityPrint.Checked = cbPermitPrint.Checked;
            }
        }

        /// <summary>
        /// Keeps accessibility extract in step with extract content while RC4 40 is selected.
        /// </summary>
        private void cbPermitExtractContent_CheckedChanged(object sender, EventArgs e)
        {
            if (cmbxEncryptionAlgorithm.SelectedItem.ToString().Equals(RC4_40))
            {
                cbPermitAccessibilityExtractContent.Checked = cbPermitExtractContent.Checked;
            }
        }

        /// <summary>
        /// Keeps assemble document and forms fill in step with modify document while RC4 40 is
        /// selected.
        /// </summary>
        private void cbPermitModifyDocument_CheckedChanged(object sender, EventArgs e)
        {
            if (cmbxEncryptionAlgorithm.SelectedItem.ToString().Equals(RC4_40))
            {
                cbPermitAssembleDocument.Checked = cbPermitModifyDocument.Checked;
                cbPermitFormsFill.Checked = cbPermitModifyDocument.Checked;
            }
        }

        /// <summary>
        /// Grants all eight permissions. It is used when no encryption is chosen.
        /// </summary>
        private void CheckAllPermissions()
        {
            cbPermitAnnotations.Checked = true;
            cbPermitAssembleDocument.Checked = true;
            cbPermitExtractContent.Checked = true;
            cbPermitFormsFill.Checked = true;
            cbPermitFullQualityPrint.Checked = true;
            cbPermitModifyDocument.Checked = true;
            cbPermitPrint.Checked = true;
            cbPermitAccessibilityExtractContent.Checked = true;
        }

        private void PDFProtectionForm_Load(object sender, EventArgs e)
        {
            // IntPtr is 8 bytes in a 64-bit process and 4 in a 32-bit one. The result is appended
            // to the title together with the product version.
            var is64BitProcess = (IntPtr.Size == 8);
            Text += " - " + (is64BitProcess ? "64-bit" : "32-bit") + " ver. " + System.Windows.Forms.Application.ProductVersion;
        }
    }
}
