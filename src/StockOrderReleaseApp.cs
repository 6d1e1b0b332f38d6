/*
 * Wraps the SQL used to release stock orders and to track barcode printing; each query is sent
 * through the _remotingProxy inherited from BaseApp. Lookup methods return DataTables of customer
 * lines, models, BOM components and per-model print settings. StockOrderExists and
 * ReleaseStockOrder check an order number and then release it through a stored procedure.
 * GetSNDetial returns unprinted serial rows with the columns Printer reads, including wo_type,
 * tray_no, tray_seq, tray_loc and remark. The same rows supply serial_number and wo_detial_id to
 * the two status updates, which run as one transaction each.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;

using ApServerProvider;
using DbCommon;

namespace Com.Garravik.MES.App
{
    public class StockOrderReleaseApp : BaseApp
    {
        /// <summary>
        /// Points the inherited TABLE_NAME and PK_NAME at the order view and its key column.
        /// </summary>
        public StockOrderReleaseApp(RemotingProxy remotingProxy)
            : base(remotingProxy)
        {
            base.TABLE_NAME = "dbo.g_vw_order";
            base.PK_NAME = "order_id";
        }

        /// <summary>
        /// Only enabled customer lines are returned, sorted by name. The display column joins name
        /// and description, so name L1 with description Front becomes "L1 : Front".
        /// </summary>
        public DataTable GetCustPDLine()
        {
            StringBuilder cmdText = new StringBuilder(1024);
            cmdText.Append("SELECT  cust_pdline_name , ");
            cmdText.Append("        cust_pdline_name + ' : ' + cust_pdline_desc AS cust_pdline_desc ");
            cmdText.Append("FROM    dbo.sys_cust_pdline ");
            cmdText.Append("WHERE   enabled = 'Y' ");
            cmdText.Append("ORDER BY cust_pdline_name ");

            return _remotingProxy.GetDataTable(cmdText.ToString());
        }

        public DataTable GetModelList(int modelTypeID)
        {
            string cmdText = "SELECT model_id,model_name FROM dbo.sys_model WHERE model_type_id=@type_id";
            Hashtable paramCol = new Hashtable(1);
            paramCol.Add("@type_id", modelTypeID);
            return _remotingProxy.GetDataTable(cmdText, paramCol);
        }

        /// <summary>
        /// sys_part is joined twice: c is the BOM's parent part, whose model_id must match, and d
        /// is the component part. The constant 'True' fills the checked column for every row.
        /// </summary>
        public DataTable GetBomDetail(int modelID)
        {
            StringBuilder cmdText = new StringBuilder(1024);
            cmdText.Append("SELECT  b.item_part_id, d.part_no , ");
            cmdText.Append("        d.part_spec, 'True' as checked ");
            cmdText.Append("FROM    dbo.sys_bom a , ");
            cmdText.Append("        dbo.sys_bom_detail b , ");
            cmdText.Append("        dbo.sys_part c , ");
            cmdText.Append("        dbo.sys_part d ");
            cmdText.Append("WHERE   a.bom_id = b.bom_id ");
            cmdText.Append("        AND a.part_id = c.part_id ");
            cmdText.Append("        AND b.item_part_id = d.part_id ");
            cmdText.Append("        AND c.model_id = @model_id ");

            Hashtable paramCol = new Hashtable(1);
            paramCol.Add("@model_id", modelID);

            return _remotingProxy.GetDataTable(cmdText.ToString(), paramCol);
        }

        public bool StockOrderExists(string orderNo)
        {
            // The query yields the value 1 when any row has this order_no and no row otherwise; a
            // null scalar maps to false.
            string cmdText = "select top 1 1 from dbo.g_stock_order where order_no=@order_no";
            Hashtable paramCol = new Hashtable(1);
            paramCol.Add("@order_no", orderNo);

            object res = _remotingProxy.GetScalar(cmdText, paramCol);
            return res == null ? false : true;
        }
        public string ReleaseStockOrder(string orderNo)
        {
            List<StoreProcedureParameter> paramCol = new List<StoreProcedureParameter>();

            paramCol.Add(new StoreProcedureParameter(DbType.String, ParameterDirection.Input, "@order_no", orderNo));
            paramCol.Add(new StoreProcedureParameter(DbType.String, ParameterDirection.Output, "@tres", 500));

            Hashtable res = _remotingProxy.ExecuteSotreProcedure("dbo.sys_release_stock_order", paramCol);

            if (!res.ContainsKey("@tres")) return string.Empty;

            return res["@tres"].ToString();
        }

        /// <summary>
        /// Returns serials with printed = 0 whose work order type is S or T, in ruid order. Because
        /// the WHERE clause tests c.type, serials whose work order cannot be found are dropped
        /// despite the LEFT JOIN. Serials with no tray, part or enum match are kept, with nulls in
        /// those columns.
        /// </summary>
        public DataTable GetSNDetial()
        {
            StringBuilder cmdText = new StringBuilder(1024);
            cmdText.Append("SELECT  a.serial_number , ");
            // The part_no_3c number is used when present; otherwise the ordinary part_no is used.
            cmdText.Append("        ISNULL(d.part_no_3c, d.part_no) AS part_no , ");
            cmdText.Append("        f.model_name , ");
            cmdText.Append("        f.model_alias , ");
            cmdText.Append("        f.model_id , ");
            cmdText.Append("        g.type_name , ");
            cmdText.Append("        d.part_location , ");
            cmdText.Append("        h.enum_desc , ");
            cmdText.Append("        c.type AS wo_type , ");
            cmdText.Append("        a.printed , ");
            cmdText.Append("        a.create_ymd , ");
            // The alias spelling wo_detial_id is the column name the two update methods read.
            cmdText.Append("        a.wo_detail_id AS wo_detial_id , ");
            cmdText.Append("        c.car_no , ");
            cmdText.Append("        c.knr , ");
            cmdText.Append("        i.tray_no , ");
            cmdText.Append("        i.tray_loc , ");
            cmdText.Append("        j.tray_code , ");
            cmdText.Append("        j.tray_name , ");
            cmdText.Append("        j.tray_seq, ");
            // An empty remark column is included so that PrintSerialNumber can write into it for
            // "T" rows.
            cmdText.Append("        '' AS remark ");
            cmdText.Append("FROM    dbo.g_workorder_sn a ");
            cmdText.Append("        LEFT JOIN dbo.g_workorder_detail b ON a.wo_detail_id = b.ruid ");
            cmdText.Append("        LEFT JOIN dbo.g_workorder c ON b.workorder_id = c.ruid ");
            cmdText.Append("        LEFT JOIN dbo.sys_part d ON a.part_id = d.part_id ");
            cmdText.Append("        LEFT JOIN dbo.sys_part e ON c.part_id = e.part_id ");
            cmdText.Append("        LEFT JOIN dbo.sys_model f ON e.model_id = f.model_id ");
            cmdText.Append("        LEFT JOIN dbo.sys_model_type g ON f.model_type_id = g.type_id ");
            cmdText.Append("        LEFT JOIN dbo.sys_enum h ON h.enum_type = 'sys_part_location' ");
            cmdText.Append("                                    AND d.part_location = h.enum_value ");
            cmdText.Append("        LEFT JOIN dbo.g_sn_tray i ON a.serial_number = i.serial_number ");
            cmdText.Append("        LEFT JOIN dbo.g_tray j ON i.tray_id = j.tray_id ");
            cmdText.Append("WHERE   a.printed = 0 and c.type in ('S','T') ");
            cmdText.Append("ORDER BY a.ruid ");

            return _remotingProxy.GetDataTable(cmdText.ToString());
        }

        /// <summary>
        /// Returns the print flags, template names, copy counts and fill pattern stored for one
        /// model; the table is empty when the model has no row.
        /// </summary>
        public DataTable GetModelProdInfo(int modelID)
        {
            StringBuilder cmdText = new StringBuilder(1024);
            cmdText.Append("SELECT  print_barcode , ");
            cmdText.Append("        print_tray_page , ");
            cmdText.Append("        print_insp_page , ");
            cmdText.Append("        barcode_template , ");
            cmdText.Append("        tray_page_template , ");
            cmdText.Append("        insp_page_template , ");
            cmdText.Append("        barcode_count , ");
            cmdText.Append("        tray_page_count , ");
            cmdText.Append("        insp_page_count , ");
            cmdText.Append("        insp_page_fillpattern ");
            cmdText.Append("FROM    dbo.sys_model_prodinfo ");
            cmdText.Append("WHERE   model_id = @model_id ");

            Hashtable paramCol = new Hashtable(1);
            paramCol.Add("@model_id", modelID);

            return _remotingProxy.GetDataTable(cmdText.ToString(), paramCol);
        }

        /// <summary>
        /// Queues the same two-statement text once per row, with that row's serial_number and
        /// wo_detial_id as parameters. All pairs go to ExecuteSqlTransaction together, setting
        /// printed=1 on the serial and status=2 on its work order detail. The proxy's result is
        /// returned. Convert.ToInt32 runs for every row before anything is sent.
        /// </summary>
        public bool UpdateBarcodePrintStatus(DataTable SNData)
        {
            List<string> cmdTextCol = new List<string>(SNData.Rows.Count);
            List<Hashtable> paramTable = new List<Hashtable>(SNData.Rows.Count);

            string cmdText = @"update dbo.g_workorder_sn set printed=1 where serial_number=@sn; 
                                         update dbo.g_workorder_detail set status=2 where ruid=@wo_detial_id";

            foreach (DataRow item in SNData.Rows)
            {
                cmdTextCol.Add(cmdText);
                Hashtable paramCol = new Hashtable(2);
                paramCol.Add("@sn", item["serial_number"].ToString());
                paramCol.Add("@wo_detial_id", Convert.ToInt32(item["wo_detial_id"]));
                paramTable.Add(paramCol);
            }

            return _remotingProxy.ExecuteSqlTransaction(cmdTextCol, paramTable);
        }

        /// <summary>
        /// Adds one to reprint_count for each row's serial_number. As with the printed update, all
        /// rows go to the proxy in a single ExecuteSqlTransaction call, and its result is returned.
        /// </summary>
        public bool UpdateBarcodeReprintStatus(DataTable SNData)
        {
            List<string> cmdTextCol = new List<string>(SNData.Rows.Count);
            List<Hashtable> paramTable = new List<Hashtable>(SNData.Rows.Count);

            string cmdText = @"update dbo.g_workorder_sn set reprint_count=reprint_count+1 where serial_number=@sn;";

            foreach (DataRow item in SNData.Rows)
            {
                cmdTextCol.Add(cmdText);
                Hashtable paramCol = new Hashtable(2);
                paramCol.Add("@sn", item["serial_number"].ToString());
                paramCol.Add("@wo_detial_id", Convert.ToInt32(item["wo_detial_id"]));
                paramTable.Add(paramCol);
            }

            return _remotingProxy.ExecuteSqlTransaction(cmdTextCol, paramTable);
        }
    }
}
