using System;
using System.Data;
using System.IO;
using System.Linq;

using ApServerProvider;
using Com.Garravik.MES.App;
using StandIns;
using Xunit;

namespace Tests
{
    public class PrinterTests
    {
        private static readonly string AppData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
        private DataTable _serials;

        public PrinterTests()
        {
            // xUnit builds a new instance for each test, so every test gets a new file name, and
            // OpenDatabase creates that file from the sample script.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            _serials = new StockOrderReleaseApp(new RemotingProxy(SqlServerStandIn.Instance, SqlServerStandIn.OpenDatabase(file))).GetSNDetial();
        }

        private static string[] LogLines()
        {
            string log = Path.Combine(AppData, "print.log");
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        /// <summary>
        /// Counts the log lines, checks the print call's return value, and returns only the lines
        /// added since the count. Lines from an earlier run are therefore ignored.
        /// </summary>
        private static string[] Printed(bool expected, Func<bool> print)
        {
            int before = LogLines().Length;
            Assert.Equal(expected, print());
            return LogLines().Skip(before).ToArray();
        }

        [Fact]
        public void SerialNumbersArePrintedInTheLabelsFieldOrderAndTheDataFileIsEmptiedAfter()
        {
            string[] labels = Printed(true, () => Printer.PrintSerialNumber(_serials, "SerialNumber.btw", "SerialNumber.txt"));

            // There is one line per serial. Each line starts with the document name and continues
            // with that serial's fields separated by tabs, and the last two fields can be empty.
            Assert.Equal(new[]
            {
                "SerialNumber.btw\tSN001\t3C-101\tM100\tFront seat\tSeat\tFront 1\t2026年08月01日\tZKPQ\t\t",
                "SerialNumber.btw\tSN002\tP-102\tM100\tFront seat\tSeat\tRear 2\t2026年08月01日\tZKPQ\t\t",
                "SerialNumber.btw\tSN003\t--\tM100\t--抽样条码--\tSeat\tFront靠背 1\t2026年08月02日\tZKPQ\t气囊爆破\t",
            }, labels);
            // The data file in App_Data/LabelFile must be left empty after printing.
            Assert.Equal(string.Empty, File.ReadAllText(Path.Combine(AppData, "LabelFile", "SerialNumber.txt")));
        }

        [Fact]
        public void TrayPagesArePrintedOncePerTrayWithItsKeysFilled()
        {
            string[] pages = Printed(true, () => Printer.PrintTrayPages(_serials, "TrayPage.xls"));

            // Three serials print as two pages. The first page carries the CAR01/KNR01 keys twice,
            // once for 3C-101 and once for P-102. The second page carries CAR02/KNR02 once.
            Assert.Equal(2, pages.Length);
            Assert.EndsWith("\tTray page\tTray A\tD+TCT01\tCar\tModel\tKNR\tPart\tCAR01\tM100\tKNR01\t3C-101"
                + "\tCAR01\tM100\tKNR01\tP-102\tCar\tModel\tKNR\tPart", pages[0]);
            Assert.EndsWith("\tTray page\tCar\tModel\tKNR\tPart\tTray B\tD+TCT02\tCar\tModel\tKNR\tPart"
                + "\tCAR02\tM100\tKNR02\t3C-101", pages[1]);
        }

        [Fact]
        public void NothingToPrintGivesFalseAndPrintsNothing()
        {
            Assert.Empty(Printed(false, () => Printer.PrintSerialNumber(null, "SerialNumber.btw", "SerialNumber.txt")));
            Assert.Empty(Printed(false, () => Printer.PrintTrayPages(null, "TrayPage.xls")));
            // Clone copies only the columns, so a table with no rows must also return false and
            // print nothing.
            Assert.Empty(Printed(false, () => Printer.PrintTrayPages(_serials.Clone(), "TrayPage.xls")));
        }
    }
}
