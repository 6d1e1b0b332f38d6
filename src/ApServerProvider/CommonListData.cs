using System.Data;

namespace ApServerProvider
{
    public static class CommonListData
    {
        /// <summary>
        /// True for a table that is not null and has rows.
        /// </summary>
        public static bool CheckDataValid(DataTable data)
        {
            return data != null && data.Rows.Count > 0;
        }
    }
}
