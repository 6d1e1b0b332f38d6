using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using ApServerProvider;
using Com.Garravik.MES.App;
using StandIns;
using Xunit;

namespace Tests
{
    public class StockOrderReleaseAppTests
    {
        private RemotingProxy _proxy;
        private StockOrderReleaseApp _app;

        public StockOrderReleaseAppTests()
        {
            // A new database file per instance keeps one test's updates, such as a release or
            // print status, out of every other test.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            _proxy = new RemotingProxy(SqlServerStandIn.Instance, SqlServerStandIn.OpenDatabase(file));
            _app = new StockOrderReleaseApp(_proxy);
        }

        /// <summary>
        /// Values are compared through ToString, so a boolean column reads as "True" and a number
        /// reads as its digits.
        /// </summary>
        private static string[] Column(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Select(row => row[name].ToString()).ToArray();
        }

        private object Scalar(string sql, string sn)
        {
            return _proxy.GetScalar(sql, new Hashtable { { "@sn", sn } });
        }

        [Fact]
        public void CustPDLinesAreTheEnabledOnesInNameOrder()
        {
            Assert.Equal(new[] { "L01 : Seat line 1", "L02 : Seat line 2" }, Column(_app.GetCustPDLine(), "cust_pdline_desc"));
        }

        [Fact]
        public void ModelListHoldsTheModelsOfTheType()
        {
            Assert.Equal(new[] { "A300" }, Column(_app.GetModelList(2), "model_name"));
        }

        [Fact]
        public void BomDetailListsTheModelsPartsChecked()
        {
            DataTable bom = _app.GetBomDetail(1);
            Assert.Equal(new[] { "P-101", "P-102" }, Column(bom, "part_no"));
            Assert.Equal(new[] { "True", "True" }, Column(bom, "checked"));
        }

        [Fact]
        public void StockOrderExistsOnlyForAKnownOrder()
        {
            Assert.True(_app.StockOrderExists("SO001"));
            Assert.False(_app.StockOrderExists("SO999"));
        }

        [Fact]
        public void ReleaseMarksTheOrderReleasedOrSaysItIsNotFound()
        {
            Assert.Equal("Stock order SO001 released", _app.ReleaseStockOrder("SO001"));
            // The direct read confirms that the release changed the row and did not merely report
            // success.
            Assert.Equal("Y", Scalar("select released from dbo.g_stock_order where order_no=@sn", "SO001"));
            Assert.Equal("Stock order SO999 not found", _app.ReleaseStockOrder("SO999"));
        }

        [Fact]
        public void SNDetailHoldsTheUnprintedSAndTSerialsInRuidOrderWithThe3CPartNoFirst()
        {
            DataTable serials = _app.GetSNDetial();
            Assert.Equal(new[] { "SN001", "SN002", "SN003" }, Column(serials, "serial_number"));
            Assert.Equal(new[] { "3C-101", "P-102", "3C-101" }, Column(serials, "part_no"));
            Assert.Equal(new[] { "S", "S", "T" }, Column(serials, "wo_type"));
        }

        [Fact]
        public void ModelProdInfoHoldsTheTemplates()
        {
            DataRow info = _app.GetModelProdInfo(1).Rows[0];
            Assert.Equal("SerialNumber.btw", info["barcode_template"]);
            Assert.Equal("TrayPage.xls", info["tray_page_template"]);
        }

        [Fact]
        public void PrintStatusMarksSerialsPrintedAndTheirDetailsStatus2()
        {
            // After marking, the unprinted list is empty. SN003, which was in the list, gets
            // detail status 2. SN004, which GetSNDetial does not return, keeps status 1.
            Assert.True(_app.UpdateBarcodePrintStatus(_app.GetSNDetial()));
            Assert.Equal(0, _app.GetSNDetial().Rows.Count);
            Assert.Equal(2L, Scalar("select b.status from dbo.g_workorder_sn a, dbo.g_workorder_detail b where a.wo_detail_id = b.ruid and a.serial_number=@sn", "SN003"));
            Assert.Equal(1L, Scalar("select b.status from dbo.g_workorder_sn a, dbo.g_workorder_detail b where a.wo_detail_id = b.ruid and a.serial_number=@sn", "SN004"));
        }

        [Fact]
        public void ReprintStatusCountsEachReprint()
        {
            // Both calls still see SN002 as unprinted, since reprinting does not mark serials
            // printed. After two calls its reprint_count is 2.
            Assert.True(_app.UpdateBarcodeReprintStatus(_app.GetSNDetial()));
            Assert.True(_app.UpdateBarcodeReprintStatus(_app.GetSNDetial()));
            Assert.Equal(2L, Scalar("select reprint_count from dbo.g_workorder_sn where serial_number=@sn", "SN002"));
        }

        [Fact]
        public void TransactionThatFailsPartWayLeavesEveryRowAsItWas()
        {
            // The second command names a table that does not exist, so it fails after the first
            // update has already run. The empty Hashtable gives it no parameters.
            List<Hashtable> param = new List<Hashtable> { new Hashtable { { "@sn", "SN001" } }, new Hashtable() };
            Assert.False(_proxy.ExecuteSqlTransaction(
                new List<string> { "update dbo.g_workorder_sn set printed=1 where serial_number=@sn", "update dbo.no_table set x=1" }, param));
            // The rollback must undo the first update, so SN001 stays unprinted with the value 0.
            Assert.Equal(0L, Scalar("select printed from dbo.g_workorder_sn where serial_number=@sn", "SN001"));
        }
    }
}
