/*
 * Starts a program with both output streams redirected, reads each to its end, waits for exit, and
 * returns the exit code with the captured text.
 */
using System.Diagnostics;

namespace PdfEdit.Tests
{
    /// <summary>
    /// Runs a command-line tool (qpdf, poppler-utils, openssl, CUPS) and gives its exit code and output.
    /// </summary>
    internal static class Tool
    {
        internal static int Run(string file, string arguments, out string output, out string errors, string workingDirectory = null)
        {
            // Redirecting the streams requires UseShellExecute to be false.
            ProcessStartInfo info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            if (workingDirectory != null)
                info.WorkingDirectory = workingDirectory;
            using (Process process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd();
                errors = process.StandardError.ReadToEnd();
                // ExitCode can only be read once the process has exited.
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
