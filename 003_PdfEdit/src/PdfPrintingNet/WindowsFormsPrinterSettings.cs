using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PdfPrintingNet
{
    /// <summary>
    /// Provides easy methods for printing using the standard Windows printing dialogs.
    /// </summary>
    internal class WindowsFormsPrinterSettings
    {
        [DllImport("kernel32.dll", EntryPoint = "GlobalSize")]
        private static extern IntPtr GlobalSize(IntPtr handle);
        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern uint DocumentProperties(IntPtr hWnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        /// <summary>
        /// Creates a new instance of <c>WindowsFormsPrinterSettings</c>.
        /// </summary>
        public WindowsFormsPrinterSettings()
        {

        }

        /// <summary>
        /// Opens the driver's own properties dialog for the chosen printer and returns whether the
        /// settings may be used; a TopMost form is created only so its handle keeps the dialog
        /// above other windows.
        /// </summary>
        internal static bool OpenPrinterPropertiesDialog(PrinterSettings settings)
        {
            using (Form printPreviewForm = new Form() { TopMost = true })
            {
                return PrinterSettingsDialog(settings, printPreviewForm.Handle);
            }
        }

        private static bool PrinterSettingsDialog(PrinterSettings printerSettings, IntPtr windowHandle)
        {
            try
            {
                IntPtr hDevMode = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);
                IntPtr pDevMode = PrintUtil.GlobalLock(hDevMode);
                IntPtr buffer = Marshal.AllocHGlobal(GlobalSize(hDevMode));

                // DocumentProperties flags: read the current DEVMODE, show the dialog, and write
                // the edited DEVMODE into the output buffer.
                const int DM_OUT_BUFFER = 2;
                const int DM_IN_PROMPT = 4;
                const int DM_IN_BUFFER = 8;

                // The output buffer is sized from the input DEVMODE's handle so the driver's copy
                // fits.
                uint resultFlags = DocumentProperties(windowHandle, IntPtr.Zero, printerSettings.PrinterName, buffer, pDevMode, DM_OUT_BUFFER | DM_IN_PROMPT | DM_IN_BUFFER);
                // A result of 1 means the dialog was confirmed; the edited DEVMODE is applied to
                // both the printer and its default page settings.
                if (resultFlags == 1)
                {
                    PrintUtil.GlobalUnlock(hDevMode);
                    printerSettings.SetHdevmode(buffer);
                    printerSettings.DefaultPageSettings.SetHdevmode(buffer);
                    PrintUtil.GlobalFree(hDevMode);
                    hDevMode = IntPtr.Zero;
                    Marshal.FreeHGlobal(buffer);
                    return true;
                }
                // A result of 2 means the dialog was cancelled, so false; any other result counts
                // as success. The settings keep their DEVMODE, so both blocks are released.
                PrintUtil.GlobalUnlock(hDevMode);
                PrintUtil.GlobalFree(hDevMode);
                Marshal.FreeHGlobal(buffer);
                return resultFlags != 2;
            }
            catch
            {
                return false;
            }
        }
    }
}
