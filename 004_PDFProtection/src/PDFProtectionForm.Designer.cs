namespace PDFProtection
{
    partial class PDFProtectionForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.tbInputFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbOutputFile = new System.Windows.Forms.TextBox();
            this.btnOpenFileName = new System.Windows.Forms.Button();
            this.btnSaveFileName = new System.Windows.Forms.Button();
            this.btnProtect = new System.Windows.Forms.Button();
            this.cmbxEncryptionAlgorithm = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tbKeyLength = new System.Windows.Forms.TextBox();
            this.cbEncryptMetaData = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cbPermitPrint = new System.Windows.Forms.CheckBox();
            this.cbPermitFullQualityPrint = new System.Windows.Forms.CheckBox();
            this.cbPermitAssembleDocument = new System.Windows.Forms.CheckBox();
            this.cbPermitAccessibilityExtractContent = new System.Windows.Forms.CheckBox();
            this.cbPermitFormsFill = new System.Windows.Forms.CheckBox();
            this.cbPermitAnnotations = new System.Windows.Forms.CheckBox();
            this.cbPermitExtractContent = new System.Windows.Forms.CheckBox();
            this.cbPermitModifyDocument = new System.Windows.Forms.CheckBox();
            this.lbAdditionalInfo = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.gbPermissions = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbInputOwnerPassword = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbInputUserPassword = new System.Windows.Forms.TextBox();
            this.btnOpenPDFWithOwnerPassword = new System.Windows.Forms.Button();
            this.btnOpenPDFWithUserPassword = new System.Windows.Forms.Button();
            this.btnOpenPDfWithoutPassword = new System.Windows.Forms.Button();
            this.gbInputFile = new System.Windows.Forms.GroupBox();
            this.gbInputFileDocumentInfo = new System.Windows.Forms.GroupBox();
            this.lEncryption = new System.Windows.Forms.Label();
            this.lPermissions = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.gbOutputFile = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tbOutputUserPassword = new System.Windows.Forms.TextBox();
            this.tbOutputOwnerPassword = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.gbPermissions.SuspendLayout();
            this.gbInputFile.SuspendLayout();
            this.gbInputFileDocumentInfo.SuspendLayout();
            this.gbOutputFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "PDF input file:";
            // 
            // tbInputFile
            // 
            this.tbInputFile.Location = new System.Drawing.Point(7, 33);
            this.tbInputFile.Name = "tbInputFile";
            this.tbInputFile.Size = new System.Drawing.Size(840, 20);
            this.tbInputFile.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "PDF output file:";
            // 
            // tbOutputFile
            // 
            this.tbOutputFile.Location = new System.Drawing.Point(7, 35);
            this.tbOutputFile.Name = "tbOutputFile";
            this.tbOutputFile.Size = new System.Drawing.Size(840, 20);
            this.tbOutputFile.TabIndex = 1;
            // 
            // btnOpenFileName
            // 
            this.btnOpenFileName.Location = new System.Drawing.Point(853, 33);
            this.btnOpenFileName.Name = "btnOpenFileName";
            this.btnOpenFileName.Size = new System.Drawing.Size(44, 23);
            this.btnOpenFileName.TabIndex = 2;
            this.btnOpenFileName.Text = "...";
            this.btnOpenFileName.UseVisualStyleBackColor = true;
            this.btnOpenFileName.Click += new System.EventHandler(this.btnOpenFileName_Click);
            // 
            // btnSaveFileName
            // 
            this.btnSaveFileName.Location = new System.Drawing.Point(853, 33);
            this.btnSaveFileName.Name = "btnSaveFileName";
            this.btnSaveFileName.Size = new System.Drawing.Size(44, 23);
            this.btnSaveFileName.TabIndex = 2;
            this.btnSaveFileName.Text = "...";
            this.btnSaveFileName.UseVisualStyleBackColor = true;
            this.btnSaveFileName.Click += new System.EventHandler(this.btnSaveFileName_Click);
            // 
            // btnProtect
            // 
            this.btnProtect.Location = new System.Drawing.Point(429, 610);
            this.btnProtect.Name = "btnProtect";
            this.btnProtect.Size = new System.Drawing.Size(90, 23);
            this.btnProtect.TabIndex = 10;
            this.btnProtect.Text = "Protect PDF";
            this.btnProtect.UseVisualStyleBackColor = true;
            this.btnProtect.Click += new System.EventHandler(this.btnProtect_Click);
            // 
            // cmbxEncryptionAlgorithm
            // 
            this.cmbxEncryptionAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxEncryptionAlgorithm.FormattingEnabled = true;
            this.cmbxEncryptionAlgorithm.Items.AddRange(new object[] {
            "None",
            "RC4 40 bit",
            "RC4 Custom bit",
            "RC4 128 bit",
            "AES 128 bit",
            "AES weak 256 bit",
            "AES 256 bit"});
            this.cmbxEncryptionAlgorithm.Location = new System.Drawing.Point(135, 68);
            this.cmbxEncryptionAlgorithm.Name = "cmbxEncryptionAlgorithm";
            this.cmbxEncryptionAlgorithm.Size = new System.Drawing.Size(121, 21);
            this.cmbxEncryptionAlgorithm.TabIndex = 3;
            this.cmbxEncryptionAlgorithm.SelectedIndexChanged += new System.EventHandler(this.cmbxEncryptionAlgorithm_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 71);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Encryption algorithm";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(109, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Encryption key length";
            // 
            // tbKeyLength
            // 
            this.tbKeyLength.Location = new System.Drawing.Point(136, 102);
            this.tbKeyLength.Name = "tbKeyLength";
            this.tbKeyLength.Size = new System.Drawing.Size(51, 20);
            this.tbKeyLength.TabIndex = 4;
            // 
            // cbEncryptMetaData
            // 
            this.cbEncryptMetaData.AutoSize = true;
            this.cbEncryptMetaData.Location = new System.Drawing.Point(136, 137);
            this.cbEncryptMetaData.Name = "cbEncryptMetaData";
            this.cbEncryptMetaData.Size = new System.Drawing.Size(110, 17);
            this.cbEncryptMetaData.TabIndex = 6;
            this.cbEncryptMetaData.Text = "Encrypt Metadata";
            this.toolTip1.SetToolTip(this.cbEncryptMetaData, "Encrypt document's metadata like author, date of creation, producer... (Adobe 6 and later compatible). Available for RC4_128 and higher.");
            this.cbEncryptMetaData.UseVisualStyleBackColor = true;
            // 
            // cbPermitPrint
            // 
            this.cbPermitPrint.AutoSize = true;
            this.cbPermitPrint.Location = new System.Drawing.Point(6, 21);
            this.cbPermitPrint.Name = "cbPermitPrint";
            this.cbPermitPrint.Size = new System.Drawing.Size(78, 17);
            this.cbPermitPrint.TabIndex = 2;
            this.cbPermitPrint.Text = "Permit print";
            this.toolTip1.SetToolTip(this.cbPermitPrint, "Permits printing the document up to 150 DPI.  Recommend to use in conjuction with Permit full quality print.");
            this.cbPermitPrint.UseVisualStyleBackColor = true;
            this.cbPermitPrint.CheckedChanged += new System.EventHandler(this.cbPermitPrint_CheckedChanged);
            // 
            // cbPermitFullQualityPrint
            // 
            this.cbPermitFullQualityPrint.AutoSize = true;
            this.cbPermitFullQualityPrint.Location = new System.Drawing.Point(397, 68);
            this.cbPermitFullQualityPrint.Name = "cbPermitFullQualityPrint";
            this.cbPermitFullQualityPrint.Size = new System.Drawing.Size(127, 17);
            this.cbPermitFullQualityPrint.TabIndex = 9;
            this.cbPermitFullQualityPrint.Text = "Permit full quality print";
            this.toolTip1.SetToolTip(this.cbPermitFullQualityPrint, "Permits to print in high quality (higher than 150 DPI).");
            this.cbPermitFullQualityPrint.UseVisualStyleBackColor = true;
            // 
            // cbPermitAssembleDocument
            // 
            this.cbPermitAssembleDocument.AutoSize = true;
            this.cbPermitAssembleDocument.Location = new System.Drawing.Point(397, 44);
            this.cbPermitAssembleDocument.Name = "cbPermitAssembleDocument";
            this.cbPermitAssembleDocument.Size = new System.Drawing.Size(152, 17);
            this.cbPermitAssembleDocument.TabIndex = 8;
            this.cbPermitAssembleDocument.Text = "Permit assemble document";
            this.toolTip1.SetToolTip(this.cbPermitAssembleDocument, "Permits to insert, rotate, or delete pages and create bookmarks or thumbnail images even if PermitModifyDocument is not set.");
            this.cbPermitAssembleDocument.UseVisualStyleBackColor = true;
            // 
            // cbPermitAccessibilityExtractContent
            // 
            this.cbPermitAccessibilityExtractContent.AutoSize = true;
            this.cbPermitAccessibilityExtractContent.Location = new System.Drawing.Point(397, 20);
            this.cbPermitAccessibilityExtractContent.Name = "cbPermitAccessibilityExtractContent";
            this.cbPermitAccessibilityExtractContent.Size = new System.Drawing.Size(188, 17);
            this.cbPermitAccessibilityExtractContent.TabIndex = 7;
            this.cbPermitAccessibilityExtractContent.Text = "Permit accessibility extract content";
            this.toolTip1.SetToolTip(this.cbPermitAccessibilityExtractContent, "Permits content extraction for accessibility.");
            this.cbPermitAccessibilityExtractContent.UseVisualStyleBackColor = true;
            // 
            // cbPermitFormsFill
            // 
            this.cbPermitFormsFill.AutoSize = true;
            this.cbPermitFormsFill.Location = new System.Drawing.Point(202, 69);
            this.cbPermitFormsFill.Name = "cbPermitFormsFill";
            this.cbPermitFormsFill.Size = new System.Drawing.Size(95, 17);
            this.cbPermitFormsFill.TabIndex = 6;
            this.cbPermitFormsFill.Text = "Permit forms fill";
            this.toolTip1.SetToolTip(this.cbPermitFormsFill, "Permits filling of form fields.");
            this.cbPermitFormsFill.UseVisualStyleBackColor = true;
            // 
            // cbPermitAnnotations
            // 
            this.cbPermitAnnotations.AutoSize = true;
            this.cbPermitAnnotations.Location = new System.Drawing.Point(202, 45);
            this.cbPermitAnnotations.Name = "cbPermitAnnotations";
            this.cbPermitAnnotations.Size = new System.Drawing.Size(113, 17);
            this.cbPermitAnnotations.TabIndex = 5;
            this.cbPermitAnnotations.Text = "Permit annotations";
            this.toolTip1.SetToolTip(this.cbPermitAnnotations, "Permits commenting the document.");
            this.cbPermitAnnotations.UseVisualStyleBackColor = true;
            // 
            // cbPermitExtractContent
            // 
            this.cbPermitExtractContent.AutoSize = true;
            this.cbPermitExtractContent.Location = new System.Drawing.Point(202, 21);
            this.cbPermitExtractContent.Name = "cbPermitExtractContent";
            this.cbPermitExtractContent.Size = new System.Drawing.Size(129, 17);
            this.cbPermitExtractContent.TabIndex = 4;
            this.cbPermitExtractContent.Text = "Permit extract content";
            this.toolTip1.SetToolTip(this.cbPermitExtractContent, "Permits content copying or extraction.");
            this.cbPermitExtractContent.UseVisualStyleBackColor = true;
            this.cbPermitExtractContent.CheckedChanged += new System.EventHandler(this.cbPermitExtractContent_CheckedChanged);
            // 
            // cbPermitModifyDocument
            // 
            this.cbPermitModifyDocument.AutoSize = true;
            this.cbPermitModifyDocument.Location = new System.Drawing.Point(6, 44);
            this.cbPermitModifyDocument.Name = "cbPermitModifyDocument";
            this.cbPermitModifyDocument.Size = new System.Drawing.Size(138, 17);
            this.cbPermitModifyDocument.TabIndex = 3;
            this.cbPermitModifyDocument.Text = "Permit modify document";
            this.toolTip1.SetToolTip(this.cbPermitModifyDocument, "Permits modifying the document.");
            this.cbPermitModifyDocument.UseVisualStyleBackColor = true;
            this.cbPermitModifyDocument.CheckedChanged += new System.EventHandler(this.cbPermitModifyDocument_CheckedChanged);
            // 
            // lbAdditionalInfo
            // 
            this.lbAdditionalInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbAdditionalInfo.FormattingEnabled = true;
            this.lbAdditionalInfo.Location = new System.Drawing.Point(6, 72);
            this.lbAdditionalInfo.Name = "lbAdditionalInfo";
            this.lbAdditionalInfo.Size = new System.Drawing.Size(889, 173);
            this.lbAdditionalInfo.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label5.Location = new System.Drawing.Point(6, 56);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(74, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Additional Info";
            // 
            // gbPermissions
            // 
            this.gbPermissions.Controls.Add(this.cbPermitPrint);
            this.gbPermissions.Controls.Add(this.cbPermitFullQualityPrint);
            this.gbPermissions.Controls.Add(this.cbPermitAssembleDocument);
            this.gbPermissions.Controls.Add(this.cbPermitAccessibilityExtractContent);
            this.gbPermissions.Controls.Add(this.cbPermitFormsFill);
            this.gbPermissions.Controls.Add(this.cbPermitAnnotations);
            this.gbPermissions.Controls.Add(this.cbPermitExtractContent);
            this.gbPermissions.Controls.Add(this.cbPermitModifyDocument);
            this.gbPermissions.Location = new System.Drawing.Point(298, 68);
            this.gbPermissions.Name = "gbPermissions";
            this.gbPermissions.Size = new System.Drawing.Size(597, 100);
            this.gbPermissions.TabIndex = 7;
            this.gbPermissions.TabStop = false;
            this.gbPermissions.Text = "User access permission (owner has all permissions)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 62);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(89, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "Owner password:";
            // 
            // tbInputOwnerPassword
            // 
            this.tbInputOwnerPassword.Location = new System.Drawing.Point(104, 59);
            this.tbInputOwnerPassword.Name = "tbInputOwnerPassword";
            this.tbInputOwnerPassword.Size = new System.Drawing.Size(201, 20);
            this.tbInputOwnerPassword.TabIndex = 3;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(610, 62);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 13);
            this.label7.TabIndex = 18;
            this.label7.Text = "User password:";
            // 
            // tbInputUserPassword
            // 
            this.tbInputUserPassword.Location = new System.Drawing.Point(696, 59);
            this.tbInputUserPassword.Name = "tbInputUserPassword";
            this.tbInputUserPassword.Size = new System.Drawing.Size(201, 20);
            this.tbInputUserPassword.TabIndex = 4;
            // 
            // btnOpenPDFWithOwnerPassword
            // 
            this.btnOpenPDFWithOwnerPassword.Location = new System.Drawing.Point(10, 85);
            this.btnOpenPDFWithOwnerPassword.Name = "btnOpenPDFWithOwnerPassword";
            this.btnOpenPDFWithOwnerPassword.Size = new System.Drawing.Size(175, 23);
            this.btnOpenPDFWithOwnerPassword.TabIndex = 5;
            this.btnOpenPDFWithOwnerPassword.Text = "Open PDF with owner password";
            this.btnOpenPDFWithOwnerPassword.UseVisualStyleBackColor = true;
            this.btnOpenPDFWithOwnerPassword.Click += new System.EventHandler(this.btnOpenPdfWithOwnerPassword_Click);
            // 
            // btnOpenPDFWithUserPassword
            // 
            this.btnOpenPDFWithUserPassword.Location = new System.Drawing.Point(727, 88);
            this.btnOpenPDFWithUserPassword.Name = "btnOpenPDFWithUserPassword";
            this.btnOpenPDFWithUserPassword.Size = new System.Drawing.Size(170, 23);
            this.btnOpenPDFWithUserPassword.TabIndex = 7;
            this.btnOpenPDFWithUserPassword.Text = "Open PDF with user password";
            this.btnOpenPDFWithUserPassword.UseVisualStyleBackColor = true;
            this.btnOpenPDFWithUserPassword.Click += new System.EventHandler(this.btnOpenPDFWithUserPassword_Click);
            // 
            // btnOpenPDfWithoutPassword
            // 
            this.btnOpenPDfWithoutPassword.Location = new System.Drawing.Point(378, 85);
            this.btnOpenPDfWithoutPassword.Name = "btnOpenPDfWithoutPassword";
            this.btnOpenPDfWithoutPassword.Size = new System.Drawing.Size(170, 23);
            this.btnOpenPDfWithoutPassword.TabIndex = 6;
            this.btnOpenPDfWithoutPassword.Text = "Open without password";
            this.btnOpenPDfWithoutPassword.UseVisualStyleBackColor = true;
            this.btnOpenPDfWithoutPassword.Click += new System.EventHandler(this.btnOpenPDfWithoutPassword_Click);
            // 
            // gbInputFile
            // 
            this.gbInputFile.Controls.Add(this.gbInputFileDocumentInfo);
            this.gbInputFile.Controls.Add(this.label1);
            this.gbInputFile.Controls.Add(this.btnOpenPDfWithoutPassword);
            this.gbInputFile.Controls.Add(this.tbInputFile);
            this.gbInputFile.Controls.Add(this.btnOpenPDFWithUserPassword);
            this.gbInputFile.Controls.Add(this.btnOpenFileName);
            this.gbInputFile.Controls.Add(this.btnOpenPDFWithOwnerPassword);
            this.gbInputFile.Controls.Add(this.label6);
            this.gbInputFile.Controls.Add(this.tbInputUserPassword);
            this.gbInputFile.Controls.Add(this.tbInputOwnerPassword);
            this.gbInputFile.Controls.Add(this.label7);
            this.gbInputFile.Location = new System.Drawing.Point(12, 12);
            this.gbInputFile.Name = "gbInputFile";
            this.gbInputFile.Size = new System.Drawing.Size(912, 374);
            this.gbInputFile.TabIndex = 23;
            this.gbInputFile.TabStop = false;
            this.gbInputFile.Text = "Input file:";
            // 
            // gbInputFileDocumentInfo
            // 
            this.gbInputFileDocumentInfo.Controls.Add(this.lEncryption);
            this.gbInputFileDocumentInfo.Controls.Add(this.lPermissions);
            this.gbInputFileDocumentInfo.Controls.Add(this.label11);
            this.gbInputFileDocumentInfo.Controls.Add(this.label10);
            this.gbInputFileDocumentInfo.Controls.Add(this.lbAdditionalInfo);
            this.gbInputFileDocumentInfo.Controls.Add(this.label5);
            this.gbInputFileDocumentInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gbInputFileDocumentInfo.Location = new System.Drawing.Point(5, 114);
            this.gbInputFileDocumentInfo.Name = "gbInputFileDocumentInfo";
            this.gbInputFileDocumentInfo.Size = new System.Drawing.Size(901, 254);
            this.gbInputFileDocumentInfo.TabIndex = 8;
            this.gbInputFileDocumentInfo.TabStop = false;
            this.gbInputFileDocumentInfo.Text = "Document info";
            // 
            // lEncryption
            // 
            this.lEncryption.AutoSize = true;
            this.lEncryption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lEncryption.Location = new System.Drawing.Point(88, 37);
            this.lEncryption.Name = "lEncryption";
            this.lEncryption.Size = new System.Drawing.Size(238, 13);
            this.lEncryption.TabIndex = 26;
            this.lEncryption.Text = "AES 128, Encrypt metadata, Embedded files only";
            // 
            // lPermissions
            // 
            this.lPermissions.AutoSize = true;
            this.lPermissions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lPermissions.Location = new System.Drawing.Point(90, 17);
            this.lPermissions.Name = "lPermissions";
            this.lPermissions.Size = new System.Drawing.Size(679, 13);
            this.lPermissions.TabIndex = 25;
            this.lPermissions.Text = "Has Owner permissions, Print, Modify document, Extract content, annotations, Forms Fill, Extract Content, Assemble document, Full Quality print";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label11.Location = new System.Drawing.Point(6, 37);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(60, 13);
            this.label11.TabIndex = 24;
            this.label11.Text = "Encryption:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label10.Location = new System.Drawing.Point(6, 17);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 13);
            this.label10.TabIndex = 23;
            this.label10.Text = "Permissions:";
            // 
            // gbOutputFile
            // 
            this.gbOutputFile.Controls.Add(this.label8);
            this.gbOutputFile.Controls.Add(this.tbOutputUserPassword);
            this.gbOutputFile.Controls.Add(this.tbOutputOwnerPassword);
            this.gbOutputFile.Controls.Add(this.label9);
            this.gbOutputFile.Controls.Add(this.label2);
            this.gbOutputFile.Controls.Add(this.tbOutputFile);
            this.gbOutputFile.Controls.Add(this.gbPermissions);
            this.gbOutputFile.Controls.Add(this.btnSaveFileName);
            this.gbOutputFile.Controls.Add(this.label3);
            this.gbOutputFile.Controls.Add(this.cbEncryptMetaData);
            this.gbOutputFile.Controls.Add(this.cmbxEncryptionAlgorithm);
            this.gbOutputFile.Controls.Add(this.tbKeyLength);
            this.gbOutputFile.Controls.Add(this.label4);
            this.gbOutputFile.Location = new System.Drawing.Point(17, 392);
            this.gbOutputFile.Name = "gbOutputFile";
            this.gbOutputFile.Size = new System.Drawing.Size(907, 212);
            this.gbOutputFile.TabIndex = 9;
            this.gbOutputFile.TabStop = false;
            this.gbOutputFile.Text = "Output file";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 182);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(89, 13);
            this.label8.TabIndex = 20;
            this.label8.Text = "Owner password:";
            // 
            // tbOutputUserPassword
            // 
            this.tbOutputUserPassword.Location = new System.Drawing.Point(704, 179);
            this.tbOutputUserPassword.Name = "tbOutputUserPassword";
            this.tbOutputUserPassword.Size = new System.Drawing.Size(193, 20);
            this.tbOutputUserPassword.TabIndex = 9;
            // 
            // tbOutputOwnerPassword
            // 
            this.tbOutputOwnerPassword.Location = new System.Drawing.Point(98, 179);
            this.tbOutputOwnerPassword.Name = "tbOutputOwnerPassword";
            this.tbOutputOwnerPassword.Size = new System.Drawing.Size(193, 20);
            this.tbOutputOwnerPassword.TabIndex = 8;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(618, 182);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 13);
            this.label9.TabIndex = 22;
            this.label9.Text = "User password:";
            // 
            // PDFProtectionForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(942, 645);
            this.Controls.Add(this.gbOutputFile);
            this.Controls.Add(this.gbInputFile);
            this.Controls.Add(this.btnProtect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "PDFProtectionForm";
            this.ShowIcon = false;
            this.Text = "Quarorio - PdfPrintingCore - Protect PDF";
            this.Load += new System.EventHandler(this.PDFProtectionForm_Load);
            this.gbPermissions.ResumeLayout(false);
            this.gbPermissions.PerformLayout();
            this.gbInputFile.ResumeLayout(false);
            this.gbInputFile.PerformLayout();
            this.gbInputFileDocumentInfo.ResumeLayout(false);
            this.gbInputFileDocumentInfo.PerformLayout();
            this.gbOutputFile.ResumeLayout(false);
            this.gbOutputFile.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbInputFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbOutputFile;
        private System.Windows.Forms.Button btnOpenFileName;
        private System.Windows.Forms.Button btnSaveFileName;
        private System.Windows.Forms.Button btnProtect;
        private System.Windows.Forms.ComboBox cmbxEncryptionAlgorithm;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbKeyLength;
        private System.Windows.Forms.CheckBox cbEncryptMetaData;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ListBox lbAdditionalInfo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox gbPermissions;
        private System.Windows.Forms.CheckBox cbPermitFormsFill;
        private System.Windows.Forms.CheckBox cbPermitAnnotations;
        private System.Windows.Forms.CheckBox cbPermitExtractContent;
        private System.Windows.Forms.CheckBox cbPermitModifyDocument;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbInputOwnerPassword;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbInputUserPassword;
        private System.Windows.Forms.Button btnOpenPDFWithOwnerPassword;
        private System.Windows.Forms.CheckBox cbPermitFullQualityPrint;
        private System.Windows.Forms.CheckBox cbPermitAssembleDocument;
        private System.Windows.Forms.CheckBox cbPermitAccessibilityExtractContent;
        private System.Windows.Forms.Button btnOpenPDFWithUserPassword;
        private System.Windows.Forms.CheckBox cbPermitPrint;
        private System.Windows.Forms.Button btnOpenPDfWithoutPassword;
        private System.Windows.Forms.GroupBox gbInputFile;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GroupBox gbOutputFile;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox tbOutputUserPassword;
        private System.Windows.Forms.TextBox tbOutputOwnerPassword;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox gbInputFileDocumentInfo;
        private System.Windows.Forms.Label lEncryption;
        private System.Windows.Forms.Label lPermissions;
    }
}
