// Plays the release screen that calls the library: runs its jobs on the SQL Server stand-in and prints each result.
// Arguments: database file (made from the sample script when new), order number, model type id, model id.
using System;
using System.Data;
using System.IO;
using System.Linq;

using ApServerProvider;
using Com.Garravik.MES.App;
using StandIns;

static class Program
{
    static void Main(string[] args)
    {
        RemotingProxy proxy = new RemotingProxy(SqlServerStandIn.Instance, SqlServerStandIn.OpenDatabase(args[0]));
        StockOrderReleaseApp app = new StockOrderReleaseApp(proxy);

        Show("Production lines", app.GetCustPDLine());
        Show("Models of type " + args[2], app.GetModelList(int.Parse(args[2])));
        Show("BOM of model " + args[3], app.GetBomDetail(int.Parse(args[3])));
        Console.WriteLine("Order {0} exists: {1}", args[1], app.StockOrderExists(args[1]));
        Console.WriteLine("Release: " + app.ReleaseStockOrder(args[1]));

        DataTable serials = app.GetSNDetial();
        Show("Unprinted serials", serials);
        if (serials.Rows.Count == 0) return;

        DataTable prodInfo = app.GetModelProdInfo(Convert.ToInt32(serials.Rows[0]["model_id"]));
        Show("Print settings", prodInfo);
        string labelTemplate = prodInfo.Rows[0]["barcode_template"].ToString();
        Console.WriteLine("Labels printed: " + Printer.PrintSerialNumber(serials, labelTemplate, Path.ChangeExtension(labelTemplate, ".txt")));
        Console.WriteLine("Tray pages printed: " + Printer.PrintTrayPages(serials, prodInfo.Rows[0]["tray_page_template"].ToString()));
        Console.WriteLine("Marked printed: " + app.UpdateBarcodePrintStatus(serials));
    }

    static void Show(string title, DataTable table)
    {
        Console.WriteLine(title + ":");
        foreach (DataRow row in table.Rows)
        {
            Console.WriteLine("  " + string.Join(" | ", row.ItemArray.Select(value => value.ToString())));
        }
    }
}
