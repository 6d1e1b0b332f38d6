// Stand-in for Excel, which this machine lacks: MyExcel creates it late-bound by its ProgId "Excel.Application".
// PrintOut appends the workbook's name and the text of its non-empty cells, read with NPOI, to App_Data/print.log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace StandIns
{
    [ProgId("Excel.Application")]
    public class ExcelApplication
    {
        public Workbooks Workbooks = new Workbooks();

        /// <summary>
        /// The body is empty here, whereas Excel's Quit ends the application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Open(string file)
        {
            return new Workbook(file);
        }
    }

    public class Workbook
    {
        private string _file;

        public Workbook(string file)
        {
            _file = file;
        }

        public void PrintOut()
        {
            List<string> texts = new List<string> { Path.GetFileName(_file) };
            using (FileStream input = File.OpenRead(_file))
            {
                ISheet sheet = new HSSFWorkbook(input).GetSheetAt(0);
                for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                {
                    if (sheet.GetRow(i) == null) continue;
                    foreach (ICell cell in sheet.GetRow(i))
                    {
                        if (cell.ToString() != string.Empty) texts.Add(cell.ToString());
                    }
                }
            }
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "print.log"),
                string.Join("\t", texts) + Environment.NewLine);
        }

        /// <summary>
        /// This ignores saveChanges and does nothing, whereas Excel closes the workbook and drops
        /// unsaved changes when given false.
        /// </summary>
        public void Close(bool saveChanges)
        {
        }
    }
}
