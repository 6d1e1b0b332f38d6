// Stand-in for BarTender (bartend.exe), which this machine lacks. Given /F=document, it prints: it reads the rows of the
// document's data file, which it takes to be the text file beside the document with the same base name, and
// appends each with the document's name to print.log in the folder above the document's (App_Data).
// SerialNumber.btw is a blank placeholder document.
using System;
using System.IO;
using System.Linq;

static class Program
{
    static void Main(string[] args)
    {
        string document = args.First(arg => arg.StartsWith("/F=")).Substring(3).Trim('"').Replace('\\', '/');
        string log = Path.Combine(Path.GetDirectoryName(document), "..", "print.log");
        foreach (string row in File.ReadAllLines(Path.ChangeExtension(document, ".txt")))
        {
            File.AppendAllText(log, Path.GetFileName(document) + "\t" + row + Environment.NewLine);
        }
    }
}
