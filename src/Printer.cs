/*
 * Prints two kinds of output for serial-number rows: barcode labels through the BarTender
 * executable, and tray pages through Excel templates. PrintSerialNumber turns the rows into
 * tab-separated text and writes it to a data file under LabelPath. It then runs BarTender with the
 * label template and writes the data file again with null content, with all three steps held under
 * one static lock. PrintTrayPages groups rows by tray_no and calls PrintTrayPage once per tray.
 * PrintTrayPage maps template placeholder names to row values, fills a copy of the template with
 * NPOIReporter, saves it under TempPath and prints it with MyExcel.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Collections;

using ApServerProvider;
using NPOIReport;

namespace Com.Garravik.MES.App
{
    /// <summary>
    /// 打印功能
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// All four folders are resolved against the application's base directory once, when the
        /// class is first used.
        /// </summary>
        private static string BarTenderPath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, @"App_Data\Bartend\bartend.exe");

        /// <summary>
        /// Both the label template and the tab-separated data file passed to PrintSerialNumber are
        /// resolved under this folder.
        /// </summary>
        private static string LabelPath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, @"App_Data\LabelFile");

        private static string TemplatePath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, @"App_Data\Template");

        /// <summary>
        /// Filled tray-page workbooks are written here, one per tray per call; this class never
        /// deletes them.
        /// </summary>
        private static string TempPath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, @"App_Data\Temp");

        private const char TAB = '\t';
        private const string NEW_LINE = "\r\n";
        /// <summary>
        /// Shared by every PrintSerialNumber call, so within this process no other caller can
        /// interleave a write between one caller's write, print and second write of the same data
        /// file.
        /// </summary>
        private static object _lock_print_object = new object();

        #region 条码纸打印

        /// <summary>
        /// Returns false only when snData is null; otherwise returns true. Missing columns or an
        /// unparsable create_ymd throw before the data file is written. Rows with wo_type "T" are
        /// modified in the caller's DataTable, so later readers of snData see the replaced values.
        /// </summary>
        public static bool PrintSerialNumber(DataTable snData, string templateFile, string txtDataFile)
        {
            String labelfile = Path.Combine(LabelPath, templateFile);
            String dataFile = Path.Combine(LabelPath, txtDataFile);

            StringBuilder sbBarcodeData;
            if (snData == null) return false;

            sbBarcodeData = new StringBuilder();
            foreach (DataRow drItem in snData.Rows)
            {
                // For "T" rows, model_alias, part_no and remark are overwritten with fixed texts,
                // and a fixed suffix is appended to enum_desc, before the line is built.
                if (drItem["wo_type"].ToString() == "T")
                {
                    drItem["model_alias"] = "--抽样条码--";
                    drItem["part_no"] = "--";
                    drItem["enum_desc"] = drItem["enum_desc"].ToString() + "靠背";
                    drItem["remark"] = "气囊爆破";
                }
                // Each row becomes one line with its fields in this fixed order: serial_number,
                // part_no, model_name, model_alias, type_name, enum_desc with tray_loc, the date,
                // the constant ZKPQ and remark. Every field, including the last, is followed by a
                // tab.
                sbBarcodeData.Append(drItem["serial_number"].ToString());
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append(drItem["part_no"].ToString());
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append(drItem["model_name"].ToString());
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append(drItem["model_alias"].ToString());
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append(drItem["type_name"].ToString());
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append(drItem["enum_desc"].ToString());
                // enum_desc and tray_loc share one field and are separated only by a space.
                sbBarcodeData.Append(" ");
                sbBarcodeData.Append(drItem["tray_loc"].ToString());
                sbBarcodeData.Append(TAB);
                // create_ymd is parsed from its string form using the current culture and is
                // reformatted as year, month and day.
                sbBarcodeData.Append(DateTime.Parse(drItem["create_ymd"].ToString()).ToString("yyyy年MM月dd日"));
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append("ZKPQ");
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append(drItem["remark"].ToString());
                sbBarcodeData.Append(TAB);
                sbBarcodeData.Append(Environment.NewLine);
            }

            lock (_lock_print_object)
            {
                BarTenderPrinter.WriteFile(dataFile, sbBarcodeData.ToString(), Encoding.UTF8, false);
                BarTenderPrinter.Print(BarTenderPath, labelfile);
                // After printing, the data file is written again with null content using the same
                // encoding and flag.
                BarTenderPrinter.WriteFile(dataFile, null, Encoding.UTF8, false);
            }

            return true;
        }
        #endregion

        #region 托盘页打印

        /// <summary>
        /// 打印托盘页
        /// </summary>
        /// <param name="snData"></param>
        /// <param name="templateFile"></param>
        /// <returns></returns>
        public static bool PrintTrayPages(System.Data.DataTable snData, string templateFile)
        {
            // Used as a set of tray_no strings that already have a page; the stored values are
            // never read.
            System.Collections.Hashtable trays = new System.Collections.Hashtable();
            if (!CommonListData.CheckDataValid(snData)) return false;

            foreach (DataRow item in snData.Rows)
            {
                // Only the first row seen for each tray_no triggers a page, which covers every row
                // of that tray. For example, rows with tray_no A, A, B produce two pages, A with
                // two rows and B with one, in order of first appearance.
                if (!trays.ContainsKey(item["tray_no"].ToString()))
                {
                    trays.Add(item["tray_no"].ToString(), string.Empty);
                    // The row subset comes from a DataTable.Select filter that embeds the tray_no
                    // in quotes. The result of PrintTrayPage is not checked.
                    PrintTrayPage(snData.Select(string.Format("tray_no='{0}'", item["tray_no"].ToString())), templateFile);
                }
            }

            return true;
        }

        /// <summary>
        /// 打印托盘页
        /// </summary>
        /// <param name="snData"></param>
        /// <param name="templateFile"></param>
        /// <returns></returns>
        private static bool PrintTrayPage(DataRow[] snData, string templateFile)
        {
            String templateFileName = Path.Combine(TemplatePath, templateFile);
            // The output name is the template file name, including its extension, followed by an
            // underscore, a timestamp accurate to the second and ".xls".
            String outputFiletName = Path.Combine(TempPath, string.Format("{0}_{1}.xls", templateFile, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")));

            // Maps template placeholder names to values. For every key, the first row that
            // produces it supplies the value, and later rows with the same key are ignored.
            Hashtable pms = new Hashtable();
            string tray_name_key = string.Empty;
            string tray_code_key = string.Empty;

            string tray_name_value = string.Empty;
            string tray_no_value = string.Empty;

            string carNoKey = string.Empty;
            string carNoValue = string.Empty;
            string modelKey = string.Empty;
            string modelValue = string.Empty;
            string knrKey = string.Empty;
            string knrValue = string.Empty;
            string partNoKey = string.Empty;
            string partNoValue = string.Empty;


            if (snData == null) return false;


            foreach (DataRow item in snData)
            {
                string tray_pos = item["tray_seq"].ToString();                         //托盘位置
                string part_location = item["part_location"].ToString();               //零件位置
                string tray_loc = item["tray_loc"].ToString();                         //本工装内的第几个托盘  

                // tray_name and tray_no keys depend only on tray_seq, so there is one per tray
                // position; for example, tray_seq 1 gives "tray_name1" and "tray_no1".
                tray_name_key = string.Format("tray_name{0}", tray_pos);
                if (!pms.ContainsKey(tray_name_key))
                {
                    tray_name_value = item["tray_name"].ToString();
                    pms.Add(tray_name_key, tray_name_value);
                }
                tray_code_key = string.Format("tray_no{0}", tray_pos);
                if (!pms.ContainsKey(tray_code_key))
                {
                    // The value is "D+" followed directly by tray_code and tray_no; for example,
                    // tray_code X and tray_no 7 give "D+X7".
                    tray_no_value = string.Format("D+{0}{1}", item["tray_code"], item["tray_no"]);
                    pms.Add(tray_code_key, tray_no_value);
                }

                // car_no, model and knr keys join tray_seq and tray_loc with no separator; for
                // example, tray_seq 1 and tray_loc 2 give "car_no12".
                carNoKey = string.Format("car_no{0}{1}", tray_pos, tray_loc);
                if (!pms.ContainsKey(carNoKey))
                {
                    carNoValue = item["car_no"].ToString();
                    pms.Add(carNoKey, carNoValue);
                }

                modelKey = string.Format("model{0}{1}", tray_pos, tray_loc);
                if (!pms.ContainsKey(modelKey))
                {
                    modelValue = item["model_name"].ToString();
                    pms.Add(modelKey, modelValue);
                }

                knrKey = string.Format("knr{0}{1}", tray_pos, tray_loc);
                if (!pms.ContainsKey(knrKey))
                {
                    knrValue = item["knr"].ToString();
                    pms.Add(knrKey, knrValue);
                }

                // The part number's key has part_location in front of the positions, e.g. "part_noF12".
                partNoKey = string.Format("part_no{0}{1}{2}", part_location, tray_pos, tray_loc);
                if (!pms.ContainsKey(partNoKey))
                {
                    partNoValue = item["part_no"].ToString();
                    pms.Add(partNoKey, partNoValue);
                }
            }


            NPOIReporter rpt = new NPOIReporter(templateFileName, outputFiletName);
            // The workbook is printed only when GeneratorReport reports success. Either way, this
            // method returns true once it gets this far.
            if (rpt.GeneratorReport("TrayPage", pms, null))
            {
                MyExcel.Print(outputFiletName);
            }

            return true;
        }

        #endregion
    }
}
