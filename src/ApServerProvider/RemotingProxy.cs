/*
 * Wraps ADO.NET so that each public call opens its own connection from the factory and connection
 * string given at construction, runs its work, and disposes the connection before returning.
 * Queries come back as a fully loaded DataTable or as a single value. A stored-procedure call
 * returns its non-input parameter values in a Hashtable keyed by name. A list of commands runs in
 * one transaction that is either committed whole or rolled back. Parameters come from Hashtable
 * keys and values, so the SQL text must use the same names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using DbCommon;

namespace ApServerProvider
{
    /// <summary>
    /// Runs SQL over ADO.NET on connections made from the provider factory and connection string that the caller
    /// hands in, e.g. System.Data.SqlClient.SqlClientFactory.Instance and a SQL Server connection string.
    /// </summary>
    public class RemotingProxy
    {
        /// <summary>
        /// These two fields are set only by the constructor and are read on every Open, so every
        /// call goes to the same database.
        /// </summary>
        private DbProviderFactory _factory;
        private string _connectionString;

        public RemotingProxy(DbProviderFactory factory, string connectionString)
        {
            _factory = factory;
            _connectionString = connectionString;
        }

        public DataTable GetDataTable(string cmdText)
        {
            return GetDataTable(cmdText, null);
        }

        /// <summary>
        /// A null paramCol runs the text with no parameters. Load reads every row before the reader
        /// and then the connection are disposed, so the returned table stays usable afterwards.
        /// </summary>
        public DataTable GetDataTable(string cmdText, Hashtable paramCol)
        {
            DataTable dt = new DataTable();
            using (DbConnection conn = Open())
            using (DbDataReader reader = CreateCommand(conn, cmdText, paramCol).ExecuteReader())
            {
                dt.Load(reader);
            }
            return dt;
        }

        /// <summary>
        /// The first column of the first row; null when there is no row.
        /// </summary>
        public object GetScalar(string cmdText, Hashtable paramCol)
        {
            using (DbConnection conn = Open())
            {
                // A row whose first column is NULL gives DBNull.Value, not null.
                return CreateCommand(conn, cmdText, paramCol).ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs a stored procedure and returns the values of its output parameters by name.
        /// </summary>
        public Hashtable ExecuteSotreProcedure(string procName, List<StoreProcedureParameter> paramCol)
        {
            // Keys are the parameter names exactly as given, including any prefix. Hashtable.Add
            // throws if two output parameters share a name.
            Hashtable res = new Hashtable();
            using (DbConnection conn = Open())
            {
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = procName;
                cmd.CommandType = CommandType.StoredProcedure;
                foreach (StoreProcedureParameter item in paramCol)
                {
                    DbParameter param = cmd.CreateParameter();
                    param.DbType = item.DbType;
                    param.Direction = item.Direction;
                    param.ParameterName = item.Name;
                    param.Value = item.Value;
                    // Size is left at the provider default unless it is positive, so input
                    // parameters built without a size keep their default.
                    if (item.Size > 0) param.Size = item.Size;
                    cmd.Parameters.Add(param);
                }
                cmd.ExecuteNonQuery();

                // Output values are filled in only by the execution above, so they are read after
                // it.
                foreach (DbParameter param in cmd.Parameters)
                {
                    // Only Input parameters are skipped, so InputOutput, Output and ReturnValue
                    // parameters all appear in the result.
                    if (param.Direction != ParameterDirection.Input) res.Add(param.ParameterName, param.Value);
                }
            }
            return res;
        }

        /// <summary>
        /// Runs each command with its own parameters in one transaction: commits and returns true, or rolls back
        /// and returns false.
        /// </summary>
        public bool ExecuteSqlTransaction(List<string> cmdTextCol, List<Hashtable> paramTable)
        {
            // paramTable[i] belongs to cmdTextCol[i], and a null entry means no parameters. An
            // empty command list commits nothing and returns true. If paramTable is shorter than
            // cmdTextCol, the index error is thrown inside the try block and also leads to
            // rollback and false.
            using (DbConnection conn = Open())
            using (DbTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    for (int i = 0; i < cmdTextCol.Count; i++)
                    {
                        DbCommand cmd = CreateCommand(conn, cmdTextCol[i], paramTable[i]);
                        // Each command is tied to the open transaction so that its changes are
                        // committed or rolled back together with the others.
                        cmd.Transaction = tran;
                        cmd.ExecuteNonQuery();
                    }
                    tran.Commit();
                    return true;
                }
                catch (Exception)
                {
                    // Any exception, such as the second of two statements naming a missing table,
                    // undoes the earlier statements too. The exception itself is dropped, so the
                    // caller sees only false.
                    tran.Rollback();
                    return false;
                }
            }
        }

        private DbConnection Open()
        {
            DbConnection conn = _factory.CreateConnection();
            // Each call gets a new open connection, and the caller must dispose it.
            conn.ConnectionString = _connectionString;
            conn.Open();
            return conn;
        }

        private static DbCommand CreateCommand(DbConnection conn, string cmdText, Hashtable paramCol)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = cmdText;
            if (paramCol == null) return cmd;

            foreach (DictionaryEntry item in paramCol)
            {
                DbParameter param = cmd.CreateParameter();
                // The key's ToString is used as the name, so it must match the SQL's placeholder,
                // prefix included, as in "@sn".
                param.ParameterName = item.Key.ToString();
                param.Value = item.Value;
                cmd.Parameters.Add(param);
            }
            return cmd;
        }
    }
}
