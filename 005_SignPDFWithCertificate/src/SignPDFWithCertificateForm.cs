/*
 * A Windows Forms window that signs a PDF with a certificate file, taking the input PDF and its
 * password, a .pfx or .p12 certificate and its password, and an output path. The constructor loads
 * company and license values from the ini file. The sign button opens the PDF for modification and
 * loads the certificate. It then builds visible signature options for page 1, whose appearance is
 * drawn by the nested handler. It signs only an unsigned document, adds license info when both
 * values are set, saves, opens the result through the shell and closes the document. Failures are
 * reported in message boxes rather than thrown to the caller.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using PdfEdit.Pdf.Signatures;
using PdfEdit.Drawing;
using PdfEdit.Drawing.Layout;

namespace SignPDFWithCertificate
{
    public class SignPDFWithCertificateForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox tbInputPdfPath;
        private System.Windows.Forms.Button btnBrowseInputPdf;
        private System.Windows.Forms.Button btnBrowseCertificate;
        private System.Windows.Forms.TextBox tbCertificatePath;
        private System.Windows.Forms.Button btnSignWithCertificate;
        private System.Windows.Forms.TextBox tbPdfPassword;
        private System.Windows.Forms.Label lblPdfPassword;
        private System.Windows.Forms.Button btnBrowseOutputPdf;
        private System.Windows.Forms.TextBox tbOutputPdfPath;
        private System.Windows.Forms.Label lblCertificatePassword;
        private System.Windows.Forms.TextBox tbCertificatePassword;
        private System.Windows.Forms.GroupBox gbInputPdf;
        private System.Windows.Forms.Label lblInputPdfPath;
        private System.Windows.Forms.GroupBox gbCertificate;
        private System.Windows.Forms.Label lblCertificatePath;
        private System.Windows.Forms.GroupBox gbOutputPdf;
        private System.Windows.Forms.Label lblOutputPdfPath;

        /// <summary>
        /// Starts with the defaults from the constructor and is filled from the ini file; it is
        /// read only when signing.
        /// </summary>
        private ConfigFile _configFile = new ConfigFile();

        public SignPDFWithCertificateForm()
        {
            InitializeComponent();

            // Runs after InitializeComponent. A missing ini file leaves the empty default license
            // key, which makes signing skip SetLicenseInfo.
            ConfigFile.SetConfigFromIni(_configFile);
        }

        /// <summary>
        /// Draws the visible signature box: the embedded logo at the top-left at its pixel size,
        /// then the options' name, the current time, the location and the contact info as formatted
        /// text to its right.
        /// </summary>
        private class SignAppearenceHandler : ISignatureAppearanceHandler 
        {
            PdfSignatureOptions SignatureOptions;

            /// <summary>
            /// Loaded once per handler from the embedded resource and converted to an XImage for
            /// drawing.
            /// </summary>
            XImage Image = (System.Drawing.Image)Properties.Resources.company_logo;

            public SignAppearenceHandler(PdfSignatureOptions options)
            {
                this.SignatureOptions = options;
            }

            public void DrawAppearance(XGraphics gfx, XRect rect)
            {
                // The time shown is taken when the appearance is drawn, in the current culture's
                // format.
                string signInfo = string.Format("Signed by {0}\nDate: {1}\nLocation: {2}\nContact: {3}", SignatureOptions.Name, DateTime.Now.ToString(), SignatureOptions.Location, SignatureOptions.ContactInfo);

                XFont xFont = new XFont("Verdana", 7, XFontStyle.Regular);

                XTextFormatter textFormatter = new XTextFormatter(gfx);

                XPoint pDrawingOutPoint = new XPoint(0, 0);

                if (Image != null)
                {
                    gfx.DrawImage(Image, pDrawingOutPoint.X, pDrawingOutPoint.Y, Image.PixelWidth, Image.PixelHeight);
                    // Shifts the text start past the logo; for example, a 50-pixel-wide logo puts
                    // the text box at (55, 5) once the 5-unit padding below is added.
                    pDrawingOutPoint = new XPoint(Image.PixelWidth, 0);
                }

                textFormatter.DrawString(signInfo, xFont, new XSolidBrush(XColor.FromKnownColor(XKnownColor.Black)), new XRect(pDrawingOutPoint.X + 5, pDrawingOutPoint.Y + 5, rect.Width, rect.Height), XStringFormats.TopLeft);
            }
        }

        private void btnSignWithCertificate_Click(object sender, EventArgs e)
        {
            PdfDocument pdfDocument = null;

            X509Certificate2 certificate = null;

            try
            {
                // On failure the helper has already shown an error message, so the handler only
                // returns.
                if (OpenPdfDocument(tbInputPdfPath.Text, tbPdfPassword.Text, ref pdfDocument) == false)
                    return;

                if (LoadCertificate(tbCertificatePath.Text, tbCertificatePassword.Text, ref certificate) == false)
                    return;

                PdfSignatureOptions signatureOptions = new PdfSignatureOptions();

                signatureOptions.Name = "Approvals department";

                signatureOptions.Location = "Main office";

                signatureOptions.Reason = "Test signatures";

                signatureOptions.ContactInfo = "www.company.example | +440000000000";

                // Position and size of the visible signature box passed to the library, together
                // with the page number below.
                signatureOptions.Rectangle = new XRect(35, 555, 270, 50);

                signatureOptions.PageNumber = 1;

                signatureOptions.IsVisible = true;

                SignAppearenceHandler appearanceHandler = new SignAppearenceHandler(signatureOptions);

                // The handler must be attached before SignWithCertificate, because it is only
                // reached through these options.
                signatureOptions.AppearanceHandler = appearanceHandler;

                // A document that is already signed is rejected here, and nothing is saved.
                if (pdfDocument.IsSigned == false)
                    pdfDocument.SignWithCertificate(certificate, signatureOptions);
                else
                {
                    MessageBox.Show(string.Format("Can't sign document '{0}'\n\nDocument is already signed, choose a different document", tbInputPdfPath.Text), "Can Sign Document Check", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }

                // License info is applied only when both values are non-empty. With the default
                // empty key, this step is skipped.
                if(string.IsNullOrEmpty(_configFile.Company) == false && string.IsNullOrEmpty(_configFile.LicenseKey) == false)
                {
                    pdfDocument.SetLicenseInfo(_configFile.Company, _configFile.LicenseKey);
                }

                pdfDocument.Save(tbOutputPdfPath.Text);

                certificate.Dispose();

                // UseShellExecute lets the OS open the saved PDF with the application associated
                // with its file type.
                ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(tbOutputPdfPath.Text);
                startInfo.UseShellExecute = true;

                Process.Start(startInfo);

                pdfDocument.Close();

                MessageBox.Show("PDF document successfully signed.", "Sign PDF With Certificate", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch(Exception ex)
            {
                // Catches errors from signing, saving, licensing or launching the viewer, and
                // shows them as one message.
                MessageBox.Show("Error signing PDF document. " + ex.Message, "Sign PDF With Certificate", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the file in Modify mode so it can be signed and saved. On error it shows the
        /// message and returns false, leaving pdfDocument unassigned.
        /// </summary>
        private bool OpenPdfDocument(string pdfFileName, string password, ref PdfDocument pdfDocument)
        {
            try
            {
                pdfDocument = PdfReader.Open(pdfFileName, password, PdfDocumentOpenMode.Modify);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error opening document '{0}'\n\nError: {1}", pdfFileName, ex.Message), "Open Document", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the certificate and key from the file with the given password. Any load error is
        /// shown and reported as false.
        /// </summary>
        private bool LoadCertificate(string certificatePath, string certificatePassword, ref X509Certificate2 certificate)
        {
            try
            {
                certificate = new X509Certificate2(certificatePath, certificatePassword);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error loading certificate '{0}'\n\nError: {1}", certificatePath, ex.Message), "Load Certificate", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            return true;
        }

        private void btnBrowseInputPdf_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PDF documents (*.pdf)|*.pdf";
         
            if(openFileDialog.ShowDialog() == DialogResult.OK)
            {
                tbInputPdfPath.Text = openFileDialog.FileName;
            }
        }

        private void btnBrowseCertificate_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Limits the choice to PKCS#12 files (.pfx or .p12), the kind of file the
            // X509Certificate2 constructor loads with a password.
            openFileDialog.Filter = "Certificates|*.pfx;*.p12";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                tbCertificatePath.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Only chooses the path. The file is written later, when the sign button is clicked.
        /// </summary>
        private void btnBrowseOutputPdf_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "PDF documents (*.pdf)|*.pdf";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                tbOutputPdfPath.Text = saveFileDialog.FileName;
            }
        }

        private void SignPDFWithCertificateForm_Load(object sender, EventArgs e)
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
            bool is64 = IntPtr.Size == 8;
            // Appends the bitness and product version to the title set in InitializeComponent;
            // Load runs after that method has run.
            this.Text += " - " + (is64 ? "64-bit" : "32-bit") + " ver. " + Application.ProductVersion;  
        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the three group boxes and the sign button, and wires the click and Load
        /// handlers the methods above depend on.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbInputPdfPath = new System.Windows.Forms.TextBox();
            this.btnBrowseInputPdf = new System.Windows.Forms.Button();
            this.btnBrowseCertificate = new System.Windows.Forms.Button();
            this.tbCertificatePath = new System.Windows.Forms.TextBox();
            this.btnSignWithCertificate = new System.Windows.Forms.Button();
            this.tbPdfPassword = new System.Windows.Forms.TextBox();
            this.lblPdfPassword = new System.Windows.Forms.Label();
            this.btnBrowseOutputPdf = new System.Windows.Forms.Button();
            this.tbOutputPdfPath = new System.Windows.Forms.TextBox();
            this.lblCertificatePassword = new System.Windows.Forms.Label();
            this.tbCertificatePassword = new System.Windows.Forms.TextBox();
            this.gbInputPdf = new System.Windows.Forms.GroupBox();
            this.lblInputPdfPath = new System.Windows.Forms.Label();
            this.gbCertificate = new System.Windows.Forms.GroupBox();
            this.lblCertificatePath = new System.Windows.Forms.Label();
            this.gbOutputPdf = new System.Windows.Forms.GroupBox();
            this.lblOutputPdfPath = new System.Windows.Forms.Label();
            this.gbInputPdf.SuspendLayout();
            this.gbCertificate.SuspendLayout();
            this.gbOutputPdf.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbInputPdfPath
            // 
            this.tbInputPdfPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbInputPdfPath.Location = new System.Drawing.Point(68, 19);
            this.tbInputPdfPath.Name = "tbInputPdfPath";
            this.tbInputPdfPath.Size = new System.Drawing.Size(432, 20);
            this.tbInputPdfPath.TabIndex = 1;
            // 
            // btnBrowseInputPdf
            // 
            this.btnBrowseInputPdf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseInputPdf.Location = new System.Drawing.Point(506, 18);
            this.btnBrowseInputPdf.Name = "btnBrowseInputPdf";
            this.btnBrowseInputPdf.Size = new System.Drawing.Size(42, 22);
            this.btnBrowseInputPdf.TabIndex = 2;
            this.btnBrowseInputPdf.Text = "...";
            this.btnBrowseInputPdf.UseVisualStyleBackColor = true;
            this.btnBrowseInputPdf.Click += new System.EventHandler(this.btnBrowseInputPdf_Click);
            // 
            // btnBrowseCertificate
            // 
            this.btnBrowseCertificate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseCertificate.Location = new System.Drawing.Point(506, 18);
            this.btnBrowseCertificate.Name = "btnBrowseCertificate";
            this.btnBrowseCertificate.Size = new System.Drawing.Size(42, 22);
            this.btnBrowseCertificate.TabIndex = 6;
            this.btnBrowseCertificate.Text = "...";
            this.btnBrowseCertificate.UseVisualStyleBackColor = true;
            this.btnBrowseCertificate.Click += new System.EventHandler(this.btnBrowseCertificate_Click);
            // 
            // tbCertificatePath
            // 
            this.tbCertificatePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCertificatePath.Location = new System.Drawing.Point(68, 19);
            this.tbCertificatePath.Name = "tbCertificatePath";
            this.tbCertificatePath.Size = new System.Drawing.Size(432, 20);
            this.tbCertificatePath.TabIndex = 5;
            // 
            // btnSignWithCertificate
            // 
            this.btnSignWithCertificate.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top));
            this.btnSignWithCertificate.Location = new System.Drawing.Point(226, 236);
            this.btnSignWithCertificate.Name = "btnSignWithCertificate";
            this.btnSignWithCertificate.Size = new System.Drawing.Size(132, 23);
            this.btnSignWithCertificate.TabIndex = 11;
            this.btnSignWithCertificate.Text = "Sign With Certificate";
            this.btnSignWithCertificate.UseVisualStyleBackColor = true;
            this.btnSignWithCertificate.Click += new System.EventHandler(this.btnSignWithCertificate_Click);
            // 
            // tbPdfPassword
            // 
            this.tbPdfPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPdfPassword.Location = new System.Drawing.Point(68, 45);
            this.tbPdfPassword.Name = "tbPdfPassword";
            this.tbPdfPassword.Size = new System.Drawing.Size(432, 20);
            this.tbPdfPassword.TabIndex = 3;
            // 
            // lblPdfPassword
            // 
            this.lblPdfPassword.AutoSize = true;
            this.lblPdfPassword.Location = new System.Drawing.Point(6, 48);
            this.lblPdfPassword.Name = "lblPdfPassword";
            this.lblPdfPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPdfPassword.TabIndex = 8;
            this.lblPdfPassword.Text = "Password:";
            // 
            // btnBrowseOutputPdf
            // 
            this.btnBrowseOutputPdf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseOutputPdf.Location = new System.Drawing.Point(506, 18);
            this.btnBrowseOutputPdf.Name = "btnBrowseOutputPdf";
            this.btnBrowseOutputPdf.Size = new System.Drawing.Size(42, 22);
            this.btnBrowseOutputPdf.TabIndex = 10;
            this.btnBrowseOutputPdf.Text = "...";
            this.btnBrowseOutputPdf.UseVisualStyleBackColor = true;
            this.btnBrowseOutputPdf.Click += new System.EventHandler(this.btnBrowseOutputPdf_Click);
            // 
            // tbOutputPdfPath
            // 
            this.tbOutputPdfPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOutputPdfPath.Location = new System.Drawing.Point(68, 19);
            this.tbOutputPdfPath.Name = "tbOutputPdfPath";
            this.tbOutputPdfPath.Size = new System.Drawing.Size(432, 20);
            this.tbOutputPdfPath.TabIndex = 9;
            // 
            // lblCertificatePassword
            // 
            this.lblCertificatePassword.AutoSize = true;
            this.lblCertificatePassword.Location = new System.Drawing.Point(6, 48);
            this.lblCertificatePassword.Name = "lblCertificatePassword";
            this.lblCertificatePassword.Size = new System.Drawing.Size(56, 13);
            this.lblCertificatePassword.TabIndex = 13;
            this.lblCertificatePassword.Text = "Password:";
            // 
            // tbCertificatePassword
            // 
            this.tbCertificatePassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCertificatePassword.Location = new System.Drawing.Point(69, 45);
            this.tbCertificatePassword.Name = "tbCertificatePassword";
            this.tbCertificatePassword.Size = new System.Drawing.Size(431, 20);
            this.tbCertificatePassword.TabIndex = 7;
            // 
            // gbInputPdf
            // 
            this.gbInputPdf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbInputPdf.Controls.Add(this.lblInputPdfPath);
            this.gbInputPdf.Controls.Add(this.tbInputPdfPath);
            this.gbInputPdf.Controls.Add(this.btnBrowseInputPdf);
            this.gbInputPdf.Controls.Add(this.tbPdfPassword);
            this.gbInputPdf.Controls.Add(this.lblPdfPassword);
            this.gbInputPdf.Location = new System.Drawing.Point(12, 12);
            this.gbInputPdf.Name = "gbInputPdf";
            this.gbInputPdf.Size = new System.Drawing.Size(560, 78);
            this.gbInputPdf.TabIndex = 0;
            this.gbInputPdf.TabStop = false;
            this.gbInputPdf.Text = "Input PDF:";
            // 
            // lblInputPdfPath
            // 
            this.lblInputPdfPath.AutoSize = true;
            this.lblInputPdfPath.Location = new System.Drawing.Point(6, 22);
            this.lblInputPdfPath.Name = "lblInputPdfPath";
            this.lblInputPdfPath.Size = new System.Drawing.Size(32, 13);
            this.lblInputPdfPath.TabIndex = 9;
            this.lblInputPdfPath.Text = "Path:";
            // 
            // gbCertificate
            // 
            this.gbCertificate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCertificate.Controls.Add(this.lblCertificatePath);
            this.gbCertificate.Controls.Add(this.tbCertificatePath);
            this.gbCertificate.Controls.Add(this.btnBrowseCertificate);
            this.gbCertificate.Controls.Add(this.tbCertificatePassword);
            this.gbCertificate.Controls.Add(this.lblCertificatePassword);
            this.gbCertificate.Location = new System.Drawing.Point(12, 96);
            this.gbCertificate.Name = "gbCertificate";
            this.gbCertificate.Size = new System.Drawing.Size(560, 78);
            this.gbCertificate.TabIndex = 4;
            this.gbCertificate.TabStop = false;
            this.gbCertificate.Text = "Certificate:";
            // 
            // lblCertificatePath
            // 
            this.lblCertificatePath.AutoSize = true;
            this.lblCertificatePath.Location = new System.Drawing.Point(6, 22);
            this.lblCertificatePath.Name = "lblCertificatePath";
            this.lblCertificatePath.Size = new System.Drawing.Size(32, 13);
            this.lblCertificatePath.TabIndex = 14;
            this.lblCertificatePath.Text = "Path:";
            // 
            // gbOutputPdf
            // 
            this.gbOutputPdf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOutputPdf.Controls.Add(this.lblOutputPdfPath);
            this.gbOutputPdf.Controls.Add(this.tbOutputPdfPath);
            this.gbOutputPdf.Controls.Add(this.btnBrowseOutputPdf);
            this.gbOutputPdf.Location = new System.Drawing.Point(12, 180);
            this.gbOutputPdf.Name = "gbOutputPdf";
            this.gbOutputPdf.Size = new System.Drawing.Size(560, 50);
            this.gbOutputPdf.TabIndex = 8;
            this.gbOutputPdf.TabStop = false;
            this.gbOutputPdf.Text = "Output PDF:";
            // 
            // lblOutputPdfPath
            // 
            this.lblOutputPdfPath.AutoSize = true;
            this.lblOutputPdfPath.Location = new System.Drawing.Point(6, 22);
            this.lblOutputPdfPath.Name = "lblOutputPdfPath";
            this.lblOutputPdfPath.Size = new System.Drawing.Size(32, 13);
            this.lblOutputPdfPath.TabIndex = 10;
            this.lblOutputPdfPath.Text = "Path:";
            // 
            // SignPDFWithCertificateForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 271);
            this.Controls.Add(this.gbCertificate);
            this.Controls.Add(this.gbOutputPdf);
            this.Controls.Add(this.gbInputPdf);
            this.Controls.Add(this.btnSignWithCertificate);
            this.MinimumSize = new System.Drawing.Size(350, 310);
            this.Name = "SignPDFWithCertificateForm";
            this.Text = "Quarorio - PdfPrintingCore - Sign PDF With Certificate";
            this.Load += new System.EventHandler(this.SignPDFWithCertificateForm_Load);
            this.gbInputPdf.ResumeLayout(false);
            this.gbInputPdf.PerformLayout();
            this.gbCertificate.ResumeLayout(false);
            this.gbCertificate.PerformLayout();
            this.gbOutputPdf.ResumeLayout(false);
            this.gbOutputPdf.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
