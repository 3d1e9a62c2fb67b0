/*
 * A Button that never draws focus cues and disposes its own components container along with
 * itself.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace PdfViewerNet
{
    [DesignTimeVisible(false)]
    internal class CustomButton : Button
    {
        private IContainer components;

        public CustomButton()
        {
            InitializeComponent();
        }

        protected override bool ShowFocusCues => false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
