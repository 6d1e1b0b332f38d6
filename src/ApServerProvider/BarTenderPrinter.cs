using System.Diagnostics;
using System.IO;
using System.Text;

namespace ApServerProvider
{
    /// <summary>
    /// Label printing through BarTender: the data file that a label document reads, and the print run.
    /// </summary>
    public static class BarTenderPrinter
    {
        /// <summary>
        /// Writes the text to the file, or appends it; null empties the file.
        /// </summary>
        public static void WriteFile(string path, string text, Encoding encoding, bool append)
        {
            if (append) File.AppendAllText(path, text ?? string.Empty, encoding);
            else File.WriteAllText(path, text ?? string.Empty, encoding);
        }

        /// <summary>
        /// Prints the label document with BarTender's print-and-exit command line and waits until it ends.
        /// </summary>
        public static void Print(string bartenderExe, string labelDocument)
        {
            ProcessStartInfo info = new ProcessStartInfo(bartenderExe, string.Format("/F=\"{0}\" /P /X", labelDocument));
            info.UseShellExecute = false;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
            }
        }
    }
}
