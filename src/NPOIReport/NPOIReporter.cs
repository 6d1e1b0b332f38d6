using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace NPOIReport
{
    /// <summary>
    /// Fills an .xls template and writes the result to the output file.
    /// </summary>
    public class NPOIReporter
    {
        private string _templateFile;
        private string _outputFile;

        public NPOIReporter(string templateFile, string outputFile)
        {
            _templateFile = templateFile;
            _outputFile = outputFile;
        }

        /// <summary>
        /// Puts each parameter's value into the cells of the sheet that name it as {name}; a marker that names no
        /// parameter is left empty. False when the template has no such sheet.
        /// </summary>
        public bool GeneratorReport(string sheetName, Hashtable parameters, DataTable data)
        {
            HSSFWorkbook workbook;
            using (FileStream input = File.OpenRead(_templateFile))
            {
                workbook = new HSSFWorkbook(input);
            }
            ISheet sheet = workbook.GetSheet(sheetName);
            if (sheet == null) return false;

            for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row == null) continue;
                foreach (ICell cell in row)
                {
                    if (cell.CellType != CellType.String) continue;
                    cell.SetCellValue(Regex.Replace(cell.StringCellValue, @"\{(\w+)\}",
                        m => Convert.ToString(parameters[m.Groups[1].Value])));
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_outputFile));
            using (FileStream output = File.Create(_outputFile))
            {
                workbook.Write(output);
            }
            return true;
        }
    }
}
