using Microsoft.VisualBasic;

namespace ApServerProvider
{
    public static class MyExcel
    {
        /// <summary>
        /// Prints a workbook through Excel, bound late by its ProgId.
        /// </summary>
        public static void Print(string file)
        {
            dynamic excel = Interaction.CreateObject("Excel.Application");
            dynamic workbook = excel.Workbooks.Open(file);
            workbook.PrintOut();
            workbook.Close(false);
            excel.Quit();
        }
    }
}
