// Stand-in for SQL Server, the MES database host that this machine lacks. It keeps the data in SQLite and takes the
// library's T-SQL as it is, rewriting only the forms that its queries use: the dbo. prefix, select top N, string
// concatenation with +, ISNULL(a, b), and the call of the one stored procedure, sys_release_stock_order, with its
// output parameter. Several statements in one command SQLite runs itself. Hand it to RemotingProxy as the provider.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;

using Microsoft.Data.Sqlite;

namespace StandIns
{
    public class SqlServerStandIn : DbProviderFactory
    {
        public static readonly SqlServerStandIn Instance = new SqlServerStandIn();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        /// <summary>
        /// The connection string of a database file, made from SampleData.sql when the file is new.
        /// </summary>
        public static string OpenDatabase(string file)
        {
            string connectionString = "Data Source=" + file;
            if (File.Exists(file)) return connectionString;

            using (SqliteConnection conn = new SqliteConnection(connectionString))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData.sql"));
                cmd.ExecuteNonQuery();
            }
            return connectionString;
        }
    }

    class StandInConnection : SqliteConnection
    {
        protected override DbCommand CreateDbCommand()
        {
            StandInCommand cmd = new StandInCommand();
            cmd.Connection = this;
            return cmd;
        }
    }

    class StandInCommand : SqliteCommand
    {
        // dbo.sys_release_stock_order: marks the order released; its last select gives @tres.
        private const string ReleaseStockOrder =
            "UPDATE g_stock_order SET released = 'Y' WHERE order_no = @order_no; " +
            "SELECT 'Stock order ' || @order_no || CASE WHEN changes() > 0 THEN ' released' ELSE ' not found' END";

        private CommandType _commandType = CommandType.Text;

        public override CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }

        public override string CommandText
        {
            get { return base.CommandText; }
            set { base.CommandText = Rewrite(value); }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new StandInParameter();
        }

        public override int ExecuteNonQuery()
        {
            if (_commandType != CommandType.StoredProcedure) return base.ExecuteNonQuery();

            base.CommandText = ReleaseStockOrder;
            object tres = base.ExecuteScalar();
            foreach (StandInParameter param in Parameters)
            {
                if (param.Direction != ParameterDirection.Input) param.Value = tres;
            }
            return 1;
        }

        private static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\bdbo\.", string.Empty);
            sql = Regex.Replace(sql, @"\bISNULL\(", "IFNULL(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\+(?=\s*')|(?<='\s*)\+", "||");
            Match top = Regex.Match(sql, @"\btop\s+(\d+)\s", RegexOptions.IgnoreCase);
            return top.Success ? sql.Remove(top.Index, top.Length) + " LIMIT " + top.Groups[1].Value : sql;
        }
    }

    class StandInParameter : SqliteParameter
    {
        private ParameterDirection _direction = ParameterDirection.Input;

        public override ParameterDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
    }
}
