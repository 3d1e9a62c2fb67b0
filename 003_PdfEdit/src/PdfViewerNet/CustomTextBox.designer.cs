namespace PdfViewerNet
{
    partial class CustomTextBox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && borderPen != null)
            {
                borderPen.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.valueTB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // valueTB
            //
            this.valueTB.Anchor = ( (( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) );
            this.valueTB.BackColor = System.Drawing.SystemColors.Window;
            this.valueTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.valueTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.valueTB.Location = new System.Drawing.Point(2, 6);
            this.valueTB.Name = "valueTB";
            this.valueTB.Size = new System.Drawing.Size(104, 20 );
            this.valueTB.TabIndex = 0;
            this.valueTB.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.valueTB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressTB);

            // 
            // CustomTextBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.valueTB);
            this.Name = "CustomTextBox";
            this.Size = new System.Drawing.Size(108, 28);
            this.SizeChanged += new System.EventHandler( (sender, e) => Helper.RestoreOriginalHeightIfWPF( this, this.originalHeight));
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawBorder);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
