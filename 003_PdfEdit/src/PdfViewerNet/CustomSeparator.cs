/*
 * A thin vertical divider, 1 pixel wide and 24 tall. A child panel, anchored on all four sides,
 * always fills the control, and since the panel sets no colour of its own it shows the control's
 * BackColor. The search field sets that colour to its border colour on Load.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PdfViewerNet
{
    [DesignTimeVisible(false)]
    internal class CustomSeparator : UserControl
    {
        private IContainer components;

        private Panel colorPanel;

        /// <summary>
        /// CustomSeparator constructor
        /// </summary>
        public CustomSeparator()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">If true, disposes all resources held by any component</param>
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
            this.colorPanel = new Panel();
            base.SuspendLayout();
            //
            // colorPanel
            //
            this.colorPanel.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            this.colorPanel.Location = new System.Drawing.Point(0, 0);
            this.colorPanel.Name = "colorPanel";
            this.colorPanel.Size = new System.Drawing.Size(1, 24);
            this.colorPanel.TabIndex = 0;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.colorPanel);
            this.Name = "CustomSeparator";
            this.Size = new System.Drawing.Size(1, 24);
            base.ResumeLayout(false);
        }
    }
}
