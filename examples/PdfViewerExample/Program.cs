using System;
using System.Drawing;
using System.Windows.Forms;
using PdfPrintingNet.PdfViewerNet;

namespace PdfViewerExample
{
    /// <summary>
    /// The library's example: a window with the PdfViewer control that shows the PDF named on the
    /// command line (an optional second argument is its password). The toolbar opens, prints,
    /// pages, zooms, rotates and searches.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "PdfViewer example";
            form.Size = new Size(1100, 800);
            PdfViewer viewer = new PdfViewer();
            viewer.Dock = DockStyle.Fill;
            form.Controls.Add(viewer);
            // The viewer reports link clicks; following them is the host's choice.
            viewer.LinkClicked += (sender, e) => viewer.ExecuteLink(e);
            if (args.Length > 0)
            {
                // Loaded once the window has its size, so the first page fits it.
                form.Shown += (sender, e) =>
                {
                    string errorMessage;
                    if (!viewer.LoadDocument(args[0], args.Length > 1 ? args[1] : null, out errorMessage))
                    {
                        MessageBox.Show(form, errorMessage, form.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                };
            }
            Application.Run(form);
        }
    }
}
