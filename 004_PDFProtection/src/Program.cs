using System;
using System.Windows.Forms;

namespace PDFProtection
{
    /// <summary>
    /// Starts the protection program: the form that shows and changes a PDF's encryption.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new PDFProtectionForm());
        }
    }
}
