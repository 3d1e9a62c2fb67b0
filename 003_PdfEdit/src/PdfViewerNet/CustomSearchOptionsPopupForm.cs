using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PdfViewerNet
{
    /// <summary>
    /// A PopupForm that appears when SearchOptionsButton is clicked
    /// Contains search options
    /// </summary>
    [DesignTimeVisible(false)]
    internal class CustomSearchOptionsPopupForm : Form
    {
        /// <summary>
        /// Fixed in the constructor and used for the border only. The pen is created lazily in
        /// Paint.
        /// </summary>
        private Color borderColor;

        private Pen borderPen;

        private IContainer components;

        private CheckBox caseSensitiveCheckBox;

        private CheckBox matchWholeWordCheckBox;

        /// <summary>
        /// Gets a value indicating whether this instance is case sensitive.
        /// </summary>
        public bool IsCaseSensitive
        {
            get
            {
                // Read on every search step, so the choice applies to the next search with no
                // extra event.
                return caseSensitiveCheckBox.Checked;
            }
            set
            {
                caseSensitiveCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether of not the whole word should be matched in search.
        /// </summary>
        public bool WholeWordOnly
        {
            get
            {
                return matchWholeWordCheckBox.Checked;
            }
            set
            {
                matchWholeWordCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Custom search options popup form constructor
        /// </summary>
        public CustomSearchOptionsPopupForm(Color borderColor)
        {
            // borderColor is set after InitializeComponent. This is safe because the pen is made
            // only on first paint.
            InitializeComponent();
            this.borderColor = borderColor;
        }

        /// <summary>
        /// Hides itself if popup form is deactivated
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void CustomSearchOptionsPopupForm_Deactivate(object sender, EventArgs e)
        {
            // Losing activation, for example by a click elsewhere, hides the popup instead of
            // closing it, so the cached instance and its checkbox states survive.
            this.Hide();
        }

        /// <summary>
        /// Paints border of the popup form
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PaintEventArgs" /> instance containing the event data.</param>
        private void CustomSearchOptionsPopupForm_Paint(object sender, PaintEventArgs e)
        {
            if (borderPen == null)
            {
                borderPen = new Pen(borderColor, 1);
            }
            // One pixel in from the right and bottom so the border stays inside the borderless
            // form's client area.
            e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
        }

        /// <summary>
        /// Resets the text of checkbox controls when shown
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void CustomSearchOptionsPopupForm_Shown(object sender, EventArgs e)
        {
            // Labels are reloaded only on the first Shown, because Shown fires once per form and
            // later openings only un-hide it.
            this.caseSensitiveCheckBox.Text = Helper.LanguageStrings["LanguageSettingPdfViewControlCaseSensitive"];
            this.matchWholeWordCheckBox.Text = Helper.LanguageStrings["LanguageSettingPdfViewControlWholeWordsOnly"];
        }

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        /// <param name="disposing">If true, disposes all resources held by any component</param>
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

        private void InitializeComponent()
        {
            this.caseSensitiveCheckBox = new CheckBox();
            this.matchWholeWordCheckBox = new CheckBox();
            base.SuspendLayout();
            //
            // caseSensitiveCheckBox
            //
            this.caseSensitiveCheckBox.AutoSize = true;
            this.caseSensitiveCheckBox.Location = new Point(12, 5);
            this.caseSensitiveCheckBox.Name = "caseSensitiveCheckBox";
            this.caseSensitiveCheckBox.Size = new Size(140, 24);
            this.caseSensitiveCheckBox.TabIndex = 0;
            this.caseSensitiveCheckBox.Text = "Match &case";
            this.caseSensitiveCheckBox.UseVisualStyleBackColor = true;
            //
            // matchWholeWordCheckBox
            //
            this.matchWholeWordCheckBox.AutoSize = true;
            this.matchWholeWordCheckBox.Location = new Point(12, 31);
            this.matchWholeWordCheckBox.Name = "matchWholeWordCheckBox";
            this.matchWholeWordCheckBox.Size = new Size(158, 24);
            this.matchWholeWordCheckBox.TabIndex = 1;
            this.matchWholeWordCheckBox.Text = "Match &whole word";
            this.matchWholeWordCheckBox.UseVisualStyleBackColor = true;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.ClientSize = new Size(131, 58);
            this.ControlBox = false;
            this.Controls.Add(this.matchWholeWordCheckBox);
            this.Controls.Add(this.caseSensitiveCheckBox);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "CustomSearchOptionsPopupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "CustomSearchOptionsPopupForm";
            this.TopMost = true;
            this.Deactivate += this.CustomSearchOptionsPopupForm_Deactivate;
            this.Shown += this.CustomSearchOptionsPopupForm_Shown;
            this.Paint += this.CustomSearchOptionsPopupForm_Paint;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
