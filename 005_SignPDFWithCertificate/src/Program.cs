using System;
using System.Windows.Forms;

namespace SignPDFWithCertificate
{
    /// <summary>
    /// Starts the signing program: the form that signs a PDF with a certificate.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SignPDFWithCertificateForm());
        }
    }
}
